using System;
using System.Drawing;
using System.Drawing.Printing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Prints the grid.
    /// </summary>
    public class GridPrinter
    {
        internal GridPrinter(C1FlexGridBase grid)
        {
        }
    }
}
