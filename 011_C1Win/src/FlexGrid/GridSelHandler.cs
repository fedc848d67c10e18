using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Keeps the cursor cell and the selection of the grid.
    /// </summary>
    internal class GridSelHandler
    {
        internal GridSelHandler(GridModel grid)
        {
        }
    }
}
