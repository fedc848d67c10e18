using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how a background image is placed in a cell; its values match AlignImageEnum.
    /// </summary>
    public enum ImageAlignEnum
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
        Scale,
        Stretch,
        Tile,
        Hide,
        TileStretch
    }
}
