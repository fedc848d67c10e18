using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies which parts of a cell an owner-draw handler draws.
    /// </summary>
    [Flags]
    public enum DrawCellFlags
    {
        None = 0,
        Background = 1,
        Border = 2,
        Content = 4,
        All = Background | Border | Content
    }
}
