using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The cursors the grid shows; those Control.Cursors lacks come from the grid's resources.
    /// </summary>
    public enum GridCursors
    {
        Default,
        OleDrag,
        FreezeCol,
        FreezeRow,
        ResizeCol,
        ResizeRow,
        SizeNS,
        SizeWE
    }
}
