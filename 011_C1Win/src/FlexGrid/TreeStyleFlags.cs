using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the outline tree is drawn.
    /// </summary>
    [Flags]
    public enum TreeStyleFlags
    {
        None = 0,
        Lines = 1,
        Symbols = 2,
        ButtonBar = 4,
        Leaf = 8
    }
}
