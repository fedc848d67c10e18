using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies when row details are shown.
    /// </summary>
    public enum RowDetailsVisibilityMode
    {
        Collapsed,
        VisibleWhenSelected,
        Visible
    }
}
