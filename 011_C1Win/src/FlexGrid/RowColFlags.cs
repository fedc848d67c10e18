using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Flags kept by each row and column (a group header is a node made by grouping or subtotals).
    /// </summary>
    [Flags]
    public enum RowColFlags
    {
        None = 0,
        Invisible = 1,
        Collapsed = 2,
        IsCollapsed = 4,
        Node = 8,
        New = 16,
        Footer = 32,
        GroupHeader = Node | 64
    }
}
