/*
 * Designer behavior that holds a ribbon proxy designer and passes mouse-down handling straight to
 * the base Behavior.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.VisualStudio.Windows.Forms.Design.Behavior;
using C1.Win.Design.Client.Designers.Ribbon;
using System.Drawing;

namespace C1.Win.Ribbon.Design.Server.Designers
{
    internal class SelectionBehavior : Behavior
    {
        private C1RibbonProxyDesigner _ribbonDesigner;

        /// <summary>
        /// The designer passed in is kept for the lifetime of the behavior.
        /// </summary>
        internal SelectionBehavior(C1RibbonProxyDesigner ribbonDesigner)
        {
            _ribbonDesigner = ribbonDesigner;
        }

        public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
        {
            return base.OnMouseDown(g, button, mouseLoc);
        }
    }
}
