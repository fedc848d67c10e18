using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies which cell borders are drawn.
    /// </summary>
    public enum BorderDirEnum
    {
        Both,
        Horizontal,
        Vertical,
        None
    }
}
