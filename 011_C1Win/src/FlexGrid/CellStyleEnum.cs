using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The built-in styles of the grid.
    /// </summary>
    public enum CellStyleEnum
    {
        Normal,
        Alternate,
        Fixed,
        Highlight,
        Focus,
        Editor,
        Search,
        Frozen,
        FrozenAlternate,
        NewRow,
        EmptyArea,
        SelectedColumnHeader,
        SelectedRowHeader,
        Footer,
        FilterEditor,
        GrandTotal,
        Subtotal0,
        Subtotal1,
        Subtotal2,
        Subtotal3,
        Subtotal4,
        Subtotal5,
        /// <summary>
        /// An alias: Group0 has the same value as Subtotal0, so both names pick the same style.
        /// </summary>
        Group0 = Subtotal0
    }
}
