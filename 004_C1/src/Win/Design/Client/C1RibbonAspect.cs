/*
 * Lets the designer client answer two server notifications for a control, load ribbon template and
 * save ribbon template. Each one shows a file dialog using the filter and title the server
 * supplies, then sends the chosen path back as a request. The constructor registers both handlers
 * with the proxy under fixed notification names, and the proxy's Disposed event unregisters them.
 * A cancelled dialog sends nothing.
 */
using System;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.VisualStudio.WinForms.RemoteClient.Proxies;
using C1.Win.Design.Protocol.Endpoints.Ribbon;
using C1.Win.Design.Protocol.Notifications.Ribbon;

namespace C1.Win.Design.Client
{
    class C1RibbonAspect : ProxyAspect<ControlProxy>
    {
        public C1RibbonAspect(ControlProxy proxy)
            : base(proxy)
        {
            // Subscribing to Disposed lets the two notification registrations below be removed
            // when the proxy goes away.
            proxy.Disposed += Proxy_Disposed;
            LoadRibbonTemplateRequested += C1RibbonAspect_LoadRibbonTemplateRequested;
            SaveRibbonTemplateRequested += C1RibbonAspect_SaveRibbonTemplateRequested;
        }


        private void Proxy_Disposed(object sender, EventArgs e)
        {
            // The remove accessors call through Proxy, so without a proxy there is nothing to
            // unregister against.
            if (Proxy == null)
                return;
            LoadRibbonTemplateRequested -= C1RibbonAspect_LoadRibbonTemplateRequested;
            SaveRibbonTemplateRequested -= C1RibbonAspect_SaveRibbonTemplateRequested;
        }

        /// <summary>
        /// The event keeps no delegates of its own: add and remove forward to the proxy keyed by
        /// the notification name, so that string must match the name the server sends.
        /// </summary>
        internal event NotificationHandler<LoadRibbonTemplateData> LoadRibbonTemplateRequested
        {
            add { Proxy.AddHandler("C1RibbonDesignerActions/LoadRibbonTemplate", value); }
            remove { Proxy.RemoveHandler("C1RibbonDesignerActions/LoadRibbonTemplate", value); }
        }

        private void C1RibbonAspect_LoadRibbonTemplateRequested(object sender, string name, LoadRibbonTemplateData data)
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
                    // This is sent only on OK, so the dialog result passed along is always OK; the
                    // server does the loading and the response returned here is not read.
                    Proxy.Client.SendRequest<LoadRibbonTemplateResponse>(new LoadRibbonTemplateRequest(Proxy, openFileDialog.FileName, dialogResult));
                }
            }
        }

        internal event NotificationHandler<SaveRibbonTemplateData> SaveRibbonTemplateRequested
        {
            add { Proxy.AddHandler("C1RibbonDesignerActions/SaveRibbonTemplate", value); }
            remove { Proxy.RemoveHandler("C1RibbonDesignerActions/SaveRibbonTemplate", value); }
        }

        /// <summary>
        /// The save dialog proposes "ribbon" as the file name, and DefaultExt adds .xml when the
        /// user types a name without an extension.
        /// </summary>
        private void C1RibbonAspect_SaveRibbonTemplateRequested(object sender, string name, SaveRibbonTemplateData data)
        {
            var dialog = new SaveFileDialog
            {
                DefaultExt = ".xml",
                FileName = "ribbon",
                Filter = data.Filter,
                Title = data.Title
            };
            using (SaveFileDialog dlg = dialog)
            {
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    Proxy.Client.SendRequest<SaveRibbonTemplateResponse>(new SaveRibbonTemplateRequest(Proxy, dlg.FileName, result));
                }
            }
        }

        [ExportProxyAspectFactory]
        private class Factory : ProxyAspect<ControlProxy>.Factory<C1RibbonAspect>
        {
            protected override C1RibbonAspect CreateProxyAspect(ControlProxy proxy) => new C1RibbonAspect(proxy);
            /// <summary>
            /// Returning true offers this aspect to every ControlProxy, not only to ribbon
            /// controls.
            /// </summary>
            protected override bool SupportsProxy(ControlProxy proxy) => true;
        }
    }
}
