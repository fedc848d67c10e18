using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the grid starts drags.
    /// </summary>
    public enum DragModeEnum
    {
        Manual,
        Automatic
    }
}
