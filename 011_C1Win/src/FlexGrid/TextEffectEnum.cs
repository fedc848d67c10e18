using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the 3D effect of cell text.
    /// </summary>
    public enum TextEffectEnum
    {
        Flat,
        Raised,
        Inset
    }
}
