using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The state of the grid's mouse handler.
    /// </summary>
    public enum MouseStateEnum
    {
        None,
        Select,
        Resize,
        Drag,
        Freeze
    }
}
