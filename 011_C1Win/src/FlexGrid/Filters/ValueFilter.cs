using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A filter that keeps a list of values.
    /// </summary>
    public class ValueFilter : IC1ColumnFilter
    {
    }
}
