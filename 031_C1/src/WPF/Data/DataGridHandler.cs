using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using C1.Data.DataSource;
using C1.Data.Util;

namespace C1.WPF.Data
{
    /// <summary>
    /// The typed handler of <see cref="DataGrid"/>.
    /// </summary>
    public class DataGridHandler : ControlHandler
    {
        readonly VirtualModeDataGridHandler _virtualMode = new VirtualModeDataGridHandler();

        internal override bool GetVisibleRows(ScrollBar verticalScrollBar, out int first, out int count)
        {
            // A Source that is not a ClientViewSource, or a Control that is not a DataGrid,
            // reaches the virtual-mode handler as null.
            return _virtualMode.GetVisibleRows(Source as ClientViewSource, Control as DataGrid, verticalScrollBar, out first, out count);
        }
    }
}
