using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Takes OLE drops on the grid.
    /// </summary>
    internal class GridDropHandler
    {
        internal GridDropHandler(C1FlexGridBase grid)
        {
        }
    }
}
