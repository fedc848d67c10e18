using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Handles the keyboard: navigation, auto-search and starting edits.
    /// </summary>
    internal class GridKbdHandler
    {
        internal GridKbdHandler(C1FlexGridBase grid)
        {
        }
    }
}
