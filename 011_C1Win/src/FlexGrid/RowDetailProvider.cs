using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Creates the detail control of a row of a grid.
    /// </summary>
    public delegate IC1FlexGridRowDetail RowDetailProvider(C1FlexGrid grid, int rowIndex);
}
