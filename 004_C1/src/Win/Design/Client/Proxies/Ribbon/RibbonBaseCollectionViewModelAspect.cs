/*
 * Gives client-side code a call that fetches localized menu item texts from the server over an
 * ObjectProxy's client connection.
 */
using Microsoft.VisualStudio.WinForms.RemoteClient.Proxies;
using C1.Win.Design.Protocol.Endpoints.Ribbon;

namespace C1.Win.Design.Client.Proxies.Ribbon
{
    internal class RibbonBaseCollectionViewModelAspect : ProxyAspect<ObjectProxy>
    {
        public RibbonBaseCollectionViewModelAspect(ObjectProxy proxy)
            : base(proxy)
        {
        }

        /// <summary>
        /// Sends a request with no arguments and returns the response object as received.
        /// </summary>
        internal GetLocalizedMenuItemTextsResponse GetLocalizedMenuItemTexts()
        {
            return Proxy.Client.SendRequest<GetLocalizedMenuItemTextsResponse>(new GetLocalizedMenuItemTextsRequest());
        }

        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<RibbonBaseCollectionViewModelAspect>
        {
            protected override RibbonBaseCollectionViewModelAspect CreateProxyAspect(ObjectProxy proxy) => new RibbonBaseCollectionViewModelAspect(proxy);
            /// <summary>
            /// Returning true attaches the aspect to every ObjectProxy.
            /// </summary>
            protected override bool SupportsProxy(ObjectProxy proxy) => true;
        }
    }
}
