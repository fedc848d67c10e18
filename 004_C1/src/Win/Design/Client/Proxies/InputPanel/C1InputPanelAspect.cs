/*
 * Handles the server's LoadXml and SaveXml notifications for a control on the designer client. It
 * shows an open or save dialog built from the filter and title in the notification data, and on OK
 * sends a request carrying the selected file name back to the server. The constructor subscribes
 * both handlers through event accessors that register them with the proxy by name, and proxy
 * disposal removes them. Cancelling either dialog sends no request.
 */
using System;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.VisualStudio.WinForms.RemoteClient.Proxies;
using C1.Win.Design.Protocol.Endpoints.InputPanel;
using C1.Win.Design.Protocol.Notifications.InputPanel;

namespace C1.Win.Design.Client.Proxies.InputPanel
{
    internal class C1InputPanelAspect : ProxyAspect<ControlProxy>
    {
        public C1InputPanelAspect(ControlProxy proxy)
            : base(proxy)
        {
            // Disposed is hooked first so the registrations made next can be undone with the
            // proxy.
            proxy.Disposed += Proxy_Disposed;
            LoadXmlRequested += C1InputPanelAspect_LoadXmlRequested;
            SaveXmlRequested += C1InputPanelAspect_SaveXmlRequested;
        }

        private void Proxy_Disposed(object sender, EventArgs e)
        {
            // The event accessors dereference Proxy, so unregistering is skipped when there is
            // none.
            if (Proxy == null)
                return;
            LoadXmlRequested -= C1InputPanelAspect_LoadXmlRequested;
            SaveXmlRequested -= C1InputPanelAspect_SaveXmlRequested;
        }

        /// <summary>
        /// add and remove register with the proxy under this exact notification name rather than
        /// storing delegates locally.
        /// </summary>
        internal event NotificationHandler<LoadXmlData> LoadXmlRequested
        {
            add { Proxy.AddHandler("C1InputPanelDesignerActions/LoadXml", value); }
            remove { Proxy.RemoveHandler("C1InputPanelDesignerActions/LoadXml", value); }
        }

        private void C1InputPanelAspect_LoadXmlRequested(object sender, string name, LoadXmlData data)
        {
            var dialog = new OpenFileDialog
            {
                DefaultExt = ".xml",
                Filter = data.Filter,
                Title = data.Title
            };
            using (OpenFileDialog openFileDialog = dialog)
            {
                DialogResult dialogResult = openFileDialog.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    // The request is only sent for OK, so the result it carries is always OK; the
                    // response is not used here.
                    Proxy.Client.SendRequest<LoadXmlResponse>(new LoadXmlRequest(Proxy, openFileDialog.FileName, dialogResult));
                }
            }
        }

        internal event NotificationHandler<SaveXmlData> SaveXmlRequested
        {
            add { Proxy.AddHandler("C1InputPanelDesignerActions/SaveXml", value); }
            remove { Proxy.RemoveHandler("C1InputPanelDesignerActions/SaveXml", value); }
        }

        private void C1InputPanelAspect_SaveXmlRequested(object sender, string name, SaveXmlData data)
        {
            // "inputpanel" is the suggested name, and DefaultExt supplies .xml if the user omits
            // an extension.
            var dialog = new SaveFileDialog
            {
                DefaultExt = ".xml",
                FileName = "inputpanel",
                Filter = data.Filter,
                Title = data.Title
            };
            using (SaveFileDialog dlg = dialog)
            {
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Proxy.Client.SendRequest<SaveXmlResponse>(new SaveXmlRequest(Proxy, dlg.FileName, result));
                }
            }
        }

        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ControlProxy>.Factory<C1InputPanelAspect>
        {
            protected override C1InputPanelAspect CreateProxyAspect(ControlProxy proxy) => new C1InputPanelAspect(proxy);
            /// <summary>
            /// true attaches this aspect to every ControlProxy, whatever its type.
            /// </summary>
            protected override bool SupportsProxy(ControlProxy proxy) => true;
        }
    }
}
