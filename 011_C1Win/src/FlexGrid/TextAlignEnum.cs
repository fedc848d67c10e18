using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the alignment of cell text.
    /// </summary>
    public enum TextAlignEnum
    {
        LeftTop,
        LeftCenter,
        LeftBottom,
        CenterTop,
        CenterCenter,
        CenterBottom,
        RightTop,
        RightCenter,
        RightBottom,
        GeneralTop,
        GeneralCenter,
        GeneralBottom
    }
}
