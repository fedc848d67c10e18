using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the user selects cells.
    /// </summary>
    public enum SelectionModeEnum
    {
        Default,
        Cell,
        CellRange,
        Row,
        RowRange,
        Column,
        ColumnRange,
        ListBox,
        MultiRange
    }
}
