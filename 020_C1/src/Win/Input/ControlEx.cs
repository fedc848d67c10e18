/*
 * Extension that climbs the parent chain of a control and returns the outermost control in the
 * unbroken run of container-control ancestors directly above it.
 */
using System.Windows.Forms;

namespace C1.Win.Input
{
    static class ControlEx
    {
        internal static ContainerControl GetGrandParent(this Control control)
        {
            Control parent = control.Parent;
            ContainerControl grandParent = null;
            // The loop stops at the first ancestor that is not a ContainerControl, including a
            // null parent. The result is null when the immediate parent is not a container.
            while (true)
            {
                var cparent = parent as ContainerControl;
                if (cparent == null)
                    break;
                grandParent = cparent;
                parent = grandParent.Parent;
            }
            return grandParent;
        }
    }
}
