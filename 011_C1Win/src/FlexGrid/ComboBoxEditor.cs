using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The drop-down list editor of the grid's cells.
    /// </summary>
    public class ComboBoxEditor : ComboBox
    {
    }
}
