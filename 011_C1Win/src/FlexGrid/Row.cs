using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A row of the grid.
    /// </summary>
    public class Row : RowCol
    {
        internal Row(RowCollection rows)
        {
        }
    }
}
