using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the KeyDownEdit and KeyUpEdit events.
    /// </summary>
    public class KeyEditEventArgs : KeyEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyEditEventArgs"/> class.
        /// </summary>
        public KeyEditEventArgs(int row, int col, KeyEventArgs e) : base(e.KeyData)
        {
            Row = row;
            Col = col;
        }
        /// <summary>Gets the index of the row being edited.</summary>
        public int Row { get; }
        /// <summary>Gets the index of the column being edited.</summary>
        public int Col { get; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="KeyEditEventArgs"/>.
    /// </summary>
    public delegate void KeyEditEventHandler(object sender, KeyEditEventArgs e);
}
