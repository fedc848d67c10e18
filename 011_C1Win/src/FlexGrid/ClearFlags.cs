using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies what Clear removes from cells.
    /// </summary>
    [Flags]
    public enum ClearFlags
    {
        None = 0,
        Content = 1,
        Style = 2,
        UserData = 4,
        Filter = 8,
        All = Content | Style | UserData | Filter
    }
}
