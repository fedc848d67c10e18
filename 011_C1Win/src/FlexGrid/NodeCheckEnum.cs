using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Node states kept by the grid.
    /// </summary>
    [Flags]
    public enum NodeCheckEnum
    {
        None = 0,
        CanCollapse = 1,
        HasInfo = 2
    }
}
