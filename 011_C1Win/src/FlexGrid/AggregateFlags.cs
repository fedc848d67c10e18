using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies which cells an aggregate takes in.
    /// </summary>
    [Flags]
    public enum AggregateFlags
    {
        None = 0,
        ExcludeHiddenRows = 1,
        ExcludeHiddenCells = 2,
        ExcludeNodes = 4,
        ExcludeCollapsedCells = 8,
        AggregateDates = 16,
        AggregateBooleans = 32
    }
}
