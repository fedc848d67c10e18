using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A filter of up to two conditions.
    /// </summary>
    public class ConditionFilter : IC1ColumnFilter
    {
    }
}
