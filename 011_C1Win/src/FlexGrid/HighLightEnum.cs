using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies when the selection is highlighted.
    /// </summary>
    public enum HighLightEnum
    {
        Never,
        Always,
        WithFocus
    }
}
