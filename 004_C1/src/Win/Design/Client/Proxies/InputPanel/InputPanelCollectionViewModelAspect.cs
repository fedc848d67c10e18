/*
 * Gives client-side code a call that asks the server for localized menu item texts through any
 * ObjectProxy's client connection.
 */
using Microsoft.VisualStudio.WinForms.RemoteClient.Proxies;
using C1.Win.Design.Protocol.Endpoints.InputPanel;

namespace C1.Win.Design.Client.Proxies.InputPanel
{
    internal class InputPanelCollectionViewModelAspect : ProxyAspect<ObjectProxy>
    {
        public InputPanelCollectionViewModelAspect(ObjectProxy proxy)
            : base(proxy)
        {
        }

        /// <summary>
        /// Sends an argument-free request and returns the server's response as received, once it
        /// arrives.
        /// </summary>
        internal GetLocalizedMenuItemTextsResponse GetLocalizedMenuItemTexts()
        {
            return Proxy.Client.SendRequest<GetLocalizedMenuItemTextsResponse>(new GetLocalizedMenuItemTextsRequest());
        }

        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ObjectProxy>.Factory<InputPanelCollectionViewModelAspect>
        {
            protected override InputPanelCollectionViewModelAspect CreateProxyAspect(ObjectProxy proxy) => new InputPanelCollectionViewModelAspect(proxy);
            /// <summary>
            /// true makes this aspect available on every ObjectProxy.
            /// </summary>
            protected override bool SupportsProxy(ObjectProxy proxy) => true;
        }
    }
}
