using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the grid scrolls.
    /// </summary>
    [Flags]
    public enum ScrollFlags
    {
        None = 0,
        DelayedScroll = 1,
        AlwaysVisible = 2,
        ShowScrollTips = 4,
        ScrollByRowColumn = 8,
        KeepMergedRangePosition = 16
    }
}
