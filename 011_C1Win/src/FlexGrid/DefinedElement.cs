using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The attributes a cell style sets itself (rather than taking them from its parent).
    /// </summary>
    [Flags]
    public enum DefinedElement
    {
        None = 0,
        BackColor = 1,
        ForeColor = 2,
        Font = 4,
        Border = 8,
        Margins = 16,
        TextAlign = 32,
        TextEffect = 64,
        ImageAlign = 128,
        Display = 256,
        Format = 512,
        BackgroundImage = 1024
    }
}
