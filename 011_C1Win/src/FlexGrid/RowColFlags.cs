using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Flags kept by each row and column.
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
        GroupHeader = 32,
        Footer = 64
    }
}
