using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the ColumnContextMenuOpening event.
    /// </summary>
    public class ColumnContextMenuOpeningEventArgs : CancelEventArgs
    {
        internal ColumnContextMenuOpeningEventArgs(ContextMenuStrip menu, int columnIndex)
        {
            ContextMenuStrip = menu;
            ColumnIndex = columnIndex;
        }

        /// <summary>Gets the menu that opens.</summary>
        public ContextMenuStrip ContextMenuStrip { get; }
        /// <summary>Gets the index of the column whose menu opens.</summary>
        public int ColumnIndex { get; }
    }
}
