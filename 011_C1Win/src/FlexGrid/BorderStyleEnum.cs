using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the border style of the grid.
    /// </summary>
    public enum BorderStyleEnum
    {
        None,
        Flat,
        FixedSingle,
        Fixed3D,
        Light3D,
        XpThemes
    }
}
