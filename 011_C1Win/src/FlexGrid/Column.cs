using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A column of the grid.
    /// </summary>
    public class Column : RowCol
    {
        internal Column(ColumnCollection cols)
        {
        }
    }
}
