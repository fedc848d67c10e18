using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the GetUnboundValue and SetUnboundValue events.
    /// </summary>
    public class UnboundValueEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnboundValueEventArgs"/> class.
        /// </summary>
        public UnboundValueEventArgs(int row, int col, object value)
        {
            Row = row;
            Col = col;
            Value = value;
        }
        /// <summary>Gets the index of the row.</summary>
        public int Row { get; }
        /// <summary>Gets the index of the column.</summary>
        public int Col { get; }
        /// <summary>Gets or sets the value of the unbound cell.</summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="UnboundValueEventArgs"/>.
    /// </summary>
    public delegate void UnboundValueEventHandler(object sender, UnboundValueEventArgs e);
}
