using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the events that concern one cell, row or column.
    /// </summary>
    public class RowColEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RowColEventArgs"/> class.
        /// </summary>
        public RowColEventArgs(int row, int col)
        {
            Row = row;
            Col = col;
        }
        /// <summary>Gets the index of the row.</summary>
        public int Row { get; }
        /// <summary>Gets the index of the column.</summary>
        public int Col { get; }
        /// <summary>Gets or sets whether the action should be cancelled.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="RowColEventArgs"/>.
    /// </summary>
    public delegate void RowColEventHandler(object sender, RowColEventArgs e);
}
