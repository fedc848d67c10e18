using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Hosts the cell editors and writes their values back to the grid.
    /// </summary>
    internal class GridEditHandler
    {
        internal GridEditHandler(C1FlexGridBase grid)
        {
        }
    }
}
