using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the events raised while the user drags a row or column.
    /// </summary>
    public class DragRowColEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DragRowColEventArgs"/> class.
        /// </summary>
        public DragRowColEventArgs(int from, int to)
        {
            Row = Col = from;
            Position = to;
        }
        /// <summary>Gets the index of the dragged row.</summary>
        public int Row { get; }
        /// <summary>Gets the index of the dragged column.</summary>
        public int Col { get; }
        /// <summary>Gets or sets the position where the row or column goes.</summary>
        public int Position { get; set; }
        /// <summary>Gets or sets whether the drag should be cancelled.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="DragRowColEventArgs"/>.
    /// </summary>
    public delegate void DragRowColEventHandler(object sender, DragRowColEventArgs e);
}
