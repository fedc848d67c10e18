using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the vertical alignment of cell contents.
    /// </summary>
    public enum AlignVertEnum
    {
        Top,
        Center,
        Bottom
    }
}
