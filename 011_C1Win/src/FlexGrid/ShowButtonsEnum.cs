using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies when cell buttons are shown.
    /// </summary>
    public enum ShowButtonsEnum
    {
        WithFocus,
        Always,
        WhenEditing,
        Never,
        Inherit
    }
}
