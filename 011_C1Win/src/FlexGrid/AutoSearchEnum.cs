using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the grid searches as the user types.
    /// </summary>
    public enum AutoSearchEnum
    {
        None,
        FromTop,
        FromCursor
    }
}
