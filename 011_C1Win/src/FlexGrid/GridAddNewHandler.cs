using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Keeps the new-row template of the grid.
    /// </summary>
    internal class GridAddNewHandler
    {
        internal GridAddNewHandler(GridModel grid)
        {
        }
    }
}
