/*
 * Attaches to control proxies whose type full name starts with "C1.Win." and answers the server's
 * ShowAboutBox notification by opening a modal AboutForm with the product name and version the
 * notification carries. The constructor registers the handler with the proxy by notification name.
 * On disposal, both that handler and the Disposed subscription itself are removed.
 */
using C1.Win.Design.Client.Designers.Generic;
using C1.Win.Design.Protocol.Endpoints.Generic;
using C1.Win.Design.Protocol.Notifications.Generic;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.VisualStudio.WinForms.RemoteClient.Proxies;
using System;

namespace C1.Win.Design.Client.Proxies.Generic
{
    internal class C1ControlAspect : ProxyAspect<ControlProxy>
    {
        public C1ControlAspect(ControlProxy proxy)
            : base(proxy)
        {
            proxy.Disposed += Proxy_Disposed;
            ShowAboutBoxRequested += C1ControlAspect_ShowAboutBoxRequested;
        }

        internal event NotificationHandler<ShowAboutBoxData> ShowAboutBoxRequested
        {
            add { Proxy.AddHandler("C1ComponentDesignerActions/ShowAboutBox", value); }
            remove { Proxy.RemoveHandler("C1ComponentDesignerActions/ShowAboutBox", value); }
        }

        private void Proxy_Disposed(object sender, EventArgs e)
        {
            if (Proxy == null)
                return;
            // Unhooking Disposed here means this handler runs once per proxy.
            Proxy.Disposed -= Proxy_Disposed;
            ShowAboutBoxRequested -= C1ControlAspect_ShowAboutBoxRequested;
        }

        private void C1ControlAspect_ShowAboutBoxRequested(object sender, string name, ShowAboutBoxData data)
        {
            var dialog = new AboutForm(data.ProductName, data.Version);
            // ShowDialog blocks until the user closes the form.
            dialog.ShowDialog();            
        }

        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ControlProxy>.Factory<C1ControlAspect>
        {
            protected override C1ControlAspect CreateProxyAspect(ControlProxy proxy) => new C1ControlAspect(proxy);
            /// <summary>
            /// Prefix test on the full type name, e.g. "C1.Win.X.Y" matches while
            /// "System.Windows.Forms.Button" does not.
            /// </summary>
            protected override bool SupportsProxy(ControlProxy proxy) => proxy.TypeIdentity.FullName.StartsWith("C1.Win.");
        }
    }
}
