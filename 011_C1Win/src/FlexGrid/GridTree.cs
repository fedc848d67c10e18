using System;
using System.Drawing;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The outline tree of the grid: the column that shows it, its style and its glyphs.
    /// </summary>
    public class GridTree
    {
        internal GridTree(GridModel grid)
        {
        }
    }
}
