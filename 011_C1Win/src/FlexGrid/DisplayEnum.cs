using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how a cell shows its text and image.
    /// </summary>
    public enum DisplayEnum
    {
        TextOnly,
        ImageOnly,
        Overlay,
        Stack,
        None
    }
}
