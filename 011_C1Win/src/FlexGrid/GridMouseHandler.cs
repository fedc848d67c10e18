using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Handles the mouse: selecting, resizing, sorting, dragging and outline buttons.
    /// </summary>
    internal class GridMouseHandler
    {
        internal GridMouseHandler(C1FlexGridBase grid)
        {
        }
    }
}
