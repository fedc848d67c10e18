using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A borderless form that shows a control over the grid, such as a filter editor.
    /// </summary>
    internal class PopUpControl : Form
    {
    }
}
