using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies where the sort glyph of a column header is drawn.
    /// </summary>
    public enum ShowSortPositionEnum
    {
        None,
        Auto,
        Top,
        Both
    }
}
