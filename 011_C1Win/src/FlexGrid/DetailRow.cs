using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The row below a RowWithDetails that hosts its detail control.
    /// </summary>
    internal class DetailRow : Row
    {
        internal DetailRow(RowCollection rows) : base(rows)
        {
        }
    }
}
