using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies what the Enter and Tab keys do.
    /// </summary>
    public enum KeyActionEnum
    {
        None,
        MoveDown,
        MoveAcross,
        CycleOnRow,
        MoveAcrossOut
    }
}
