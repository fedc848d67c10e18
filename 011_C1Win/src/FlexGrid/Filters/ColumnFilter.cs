using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The default filter of a column: a value filter and a condition filter.
    /// </summary>
    public class ColumnFilter : IC1ColumnFilter
    {
    }
}
