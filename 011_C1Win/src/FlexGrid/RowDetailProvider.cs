using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Creates the detail control of a row.
    /// </summary>
    public delegate IC1FlexGridRowDetail RowDetailProvider(C1FlexGridBase grid, int rowIndex);
}
