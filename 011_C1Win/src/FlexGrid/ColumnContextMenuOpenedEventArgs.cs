using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the ColumnContextMenuOpened event.
    /// </summary>
    public class ColumnContextMenuOpenedEventArgs : ColumnContextMenuOpeningEventArgs
    {
        internal ColumnContextMenuOpenedEventArgs(ContextMenuStrip menu, int columnIndex) : base(menu, columnIndex)
        {
        }
    }
}
