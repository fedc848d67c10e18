using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A data row that owns a detail row.
    /// </summary>
    internal class RowWithDetails : Row
    {
        internal RowWithDetails(RowCollection rows) : base(rows)
        {
        }
    }
}
