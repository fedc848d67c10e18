using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies whether cells are owner-drawn.
    /// </summary>
    public enum DrawModeEnum
    {
        Normal,
        OwnerDraw
    }
}
