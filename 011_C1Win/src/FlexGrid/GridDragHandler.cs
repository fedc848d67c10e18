using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Starts OLE drags from the grid.
    /// </summary>
    internal class GridDragHandler
    {
        internal GridDragHandler(C1FlexGridBase grid)
        {
        }
    }
}
