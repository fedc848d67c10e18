using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The form that edits a column's filter.
    /// </summary>
    internal class FilterEditorForm : Form
    {
    }
}
