using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the grid takes drops.
    /// </summary>
    public enum DropModeEnum
    {
        None,
        Manual,
        Automatic
    }
}
