using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the cursor cell's focus rectangle is drawn.
    /// </summary>
    public enum FocusRectEnum
    {
        None,
        Light,
        Heavy,
        Solid,
        Raised,
        Inset
    }
}
