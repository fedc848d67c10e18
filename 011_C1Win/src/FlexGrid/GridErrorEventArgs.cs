using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the GridError event.
    /// </summary>
    public class GridErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GridErrorEventArgs"/> class.
        /// </summary>
        public GridErrorEventArgs(int row, int col, Exception exception, bool handled)
        {
            Row = row;
            Col = col;
            Exception = exception;
            Handled = handled;
        }
        /// <summary>Gets the index of the row.</summary>
        public int Row { get; }
        /// <summary>Gets the index of the column.</summary>
        public int Col { get; }
        /// <summary>Gets the exception.</summary>
        public Exception Exception { get; }
        /// <summary>Gets or sets whether the error was handled; when not, the grid throws the exception.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="GridErrorEventArgs"/>.
    /// </summary>
    public delegate void GridErrorEventHandler(object sender, GridErrorEventArgs e);
}
