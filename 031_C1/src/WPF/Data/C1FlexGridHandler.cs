using System;
using System.Windows.Controls.Primitives;

namespace C1.WPF.Data
{
    /// <summary>
    /// The typed handler of C1.WPF.FlexGrid.C1FlexGrid: its vertical scroll bar scrolls by rows, so its value is
    /// the first row in view and its viewport the number of rows in view.
    /// </summary>
    public class C1FlexGridHandler : ControlHandler
    {
        internal override bool GetVisibleRows(ScrollBar verticalScrollBar, out int first, out int count)
        {
            first = count = -1;
            if (verticalScrollBar == null)
                return false;
            first = (int)verticalScrollBar.Value;
            count = (int)Math.Ceiling(verticalScrollBar.ViewportSize) + 1;
            return true;
        }
    }
}
