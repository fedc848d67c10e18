using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how an image is placed in a cell (the older name of AlignImageEnum).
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
        Stretch,
        Tile,
        Hide,
        TileStretch
    }
}
