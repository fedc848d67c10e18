using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the direction of a cell's text.
    /// </summary>
    public enum TextDirEnum
    {
        Normal,
        Up,
        Down,
        Horizontal = Normal
    }
}
