using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies where subtotal rows go.
    /// </summary>
    public enum SubtotalPositionEnum
    {
        AboveData,
        BelowData,
        None
    }
}
