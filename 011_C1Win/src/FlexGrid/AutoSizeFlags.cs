using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how AutoSizeCols and AutoSizeRows measure cells.
    /// </summary>
    [Flags]
    public enum AutoSizeFlags
    {
        None = 0,
        IgnoreHidden = 1,
        IgnoreMerged = 2,
        SameSize = 4
    }
}
