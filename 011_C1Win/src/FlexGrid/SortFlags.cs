using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how a column sorts.
    /// </summary>
    [Flags]
    public enum SortFlags
    {
        None = 0,
        Ascending = 1,
        Descending = 2,
        AsDisplayed = 4,
        IgnoreCase = 8,
        UseColSort = 16
    }
}
