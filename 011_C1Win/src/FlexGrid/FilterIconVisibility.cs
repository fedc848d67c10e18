using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies when column filter icons are shown.
    /// </summary>
    public enum FilterIconVisibility
    {
        Default,
        Always,
        Hover
    }
}
