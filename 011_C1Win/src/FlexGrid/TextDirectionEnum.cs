using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the direction of cell text.
    /// </summary>
    public enum TextDirectionEnum
    {
        Normal,
        Up,
        Down,
        Horizontal = Normal
    }
}
