using System;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Converts a grid row to its data item for the type descriptors of columns.
    /// </summary>
    internal class RowConverter
    {
        internal RowConverter(C1FlexGridBase grid)
        {
        }
    }
}
