using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the kind of change a GridChanged notification reports.
    /// </summary>
    public enum GridChangedTypeEnum
    {
        /// <summary>
        /// Members take implicit values from zero in the order listed; inserting one shifts the
        /// values of all that follow.
        /// </summary>
        GridChanged,
        LayoutChanged,
        RepaintGrid,
        RepaintRange,
        CellChanged,
        RowAdded,
        RowRemoved,
        RowMoved,
        RowSelected,
        ColAdded,
        ColRemoved,
        ColMoved,
        ColSelected,
        BeforeSelChange,
        AfterSelChange,
        BI_SelChanging,
        BI_SelChange,
        Select,
        CurrentCellChanged,
        EnsureVisible,
        BeforeCollapse,
        AfterCollapse,
        StyleChanged,
        StyleApplied,
        Update,
        ExpressionChanged,
        ExpressionsAllowed,
        GroupExpressionChanged
    }
}
