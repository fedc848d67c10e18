using System;

namespace C1.Win.FlexGrid.Util.Styles
{
    /// <summary>
    /// Specifies which parts of a cell a style renders.
    /// </summary>
    [Flags]
    public enum RenderFlags
    {
        None = 0,
        Background = 1,
        Border = 2,
        Content = 4,
        All = Background | Border | Content
    }
}
