using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A filter of a column's values.
    /// </summary>
    public interface IC1ColumnFilter
    {
    }
}
