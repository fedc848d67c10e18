using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the horizontal alignment of cell contents.
    /// </summary>
    public enum AlignHorzEnum
    {
        Near,
        Center,
        Far,
        Justify,
        General
    }
}
