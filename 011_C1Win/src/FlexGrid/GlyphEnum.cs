using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the glyphs the grid draws.
    /// </summary>
    public enum GlyphEnum
    {
        /// <summary>
        /// None is zero, the value an unset field of this type holds.
        /// </summary>
        None,
        Ascending,
        Descending,
        SortAsc,
        SortDesc,
        Checked,
        Unchecked,
        Grayed,
        DBCursor,
        DBAdd,
        ErrorInfo,
        FilterEditor,
        FilteredColumn,
        ExpressionEditor,
        DetailCollapsed,
        DetailExpanded
    }
}
