using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how an image is placed in a cell.
    /// </summary>
    public enum AlignImageEnum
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
