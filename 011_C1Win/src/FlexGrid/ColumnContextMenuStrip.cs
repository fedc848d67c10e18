using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The context menu of a column header.
    /// </summary>
    internal class ColumnContextMenuStrip : ContextMenuStrip
    {
    }
}
