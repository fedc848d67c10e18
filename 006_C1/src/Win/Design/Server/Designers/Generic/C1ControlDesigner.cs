using System;
using System.ComponentModel.Design;
using System.Reflection;
using C1.Win.Design.Protocol.Notifications.Generic;
using C1.Win.Design.Protocol.Services.Generic;
using WinFormsSurface.Designers;
using WinFormsSurface.Services;

namespace C1.Win.Design.Server.Designers.Generic
{
    /// <summary>
    /// Provides a base class that can act as a designer for some C1 controls.
    /// </summary>
    public class C1ControlDesigner : ControlDesigner
    {
        DesignerVerbCollection _verbs = null;

        /// <summary>
        /// Gets a value indicating whether the designer is interactive.
        /// </summary>
        protected override bool IsInteractive
        {
            get { return base.IsInteractive; }
        }

        /// <summary>
        /// Provides a list of the <see cref="DesignerVerb"/> items used in
        /// the <see cref="ControlDesigner"/>.
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // Built once on first access and cached, so every later call returns the same
                // collection instance.
                if (_verbs == null)
                {
                    _verbs = new DesignerVerbCollection()
                    {
                        new DesignerVerb(C1ComponentDesigner.GetAboutVerbCaption(Component.GetType().Name), new EventHandler(ShowAboutBox))
                    };
                }
                return _verbs;
            }
        }

        private void ShowAboutBox(object sender, EventArgs e)
        {
            // Each missing piece (component, site, assembly, service) ends the command silently
            // rather than throwing.
            if (Component == null) return;
            var site = Component.Site;
            if (site == null) return;
            var assembly = Component.GetType()?.Assembly;
            if (assembly == null) return;
            var svc = site.GetRequiredService<INotificationService>();
            if (svc == null) return;

            var productName = GetProductName(assembly);
            var version = GetVersion(assembly);

            // use notification to transfer data to the client
            // uses generic types, so we don't have to reference wisui from there
            svc.SendObjectNotification(
                $"{nameof(C1ComponentDesignerActions)}/{nameof(C1ComponentDesignerActions.ShowAboutBox)}",
                Component, // takes design-time instance
                new ShowAboutBoxData(productName, version));
        }

        private string GetProductName(Assembly assembly)
        {
            if (assembly == null) return string.Empty;
            // remove VelteNor prefix
            if (!(Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute))
                is AssemblyProductAttribute productAtt))
                return string.Empty;
            string product = productAtt.Product;
            if (product.StartsWith("VelteNor", StringComparison.OrdinalIgnoreCase))
                product = product.Substring("VelteNor".Length);
            return product.Trim();
        }

        /// <summary>
        /// Returns null when there is no assembly; GetProductName returns an empty string in the
        /// matching case.
        /// </summary>
        private string GetVersion(Assembly assembly)
        {
            if (assembly == null) return null;
            // get version segment
            // "Version=1.0.0.0"
            return assembly.FullName?
                .Split(',')?[1]
                .Split('=')?[1];
        }
    }
}
