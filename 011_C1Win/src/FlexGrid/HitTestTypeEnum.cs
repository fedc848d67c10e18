using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the part of the grid at a point.
    /// </summary>
    public enum HitTestTypeEnum
    {
        None,
        Cell,
        ColumnHeader,
        RowHeader,
        ColumnResize,
        RowResize,
        ColumnFreeze,
        RowFreeze,
        EditButton,
        Checkbox,
        OutlineBar,
        OutlineTree,
        FilterIcon,
        ExpressionIcon,
        DetailIcon
    }
}
