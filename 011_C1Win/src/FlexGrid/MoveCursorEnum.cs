using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the cursor moves.
    /// </summary>
    public enum MoveCursorEnum
    {
        /// <summary>
        /// Numbered from 0 in this order, so inserting a member renumbers those after it.
        /// </summary>
        CellUp,
        CellDown,
        CellLeft,
        CellRight,
        CellNext,
        CellPrev,
        PageUp,
        PageDown,
        PageLeft,
        PageRight,
        HomeUp,
        EndDown,
        HomeLeft,
        EndRight
    }
}
