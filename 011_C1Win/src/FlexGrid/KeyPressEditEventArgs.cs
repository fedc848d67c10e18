using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the KeyPressEdit event.
    /// </summary>
    public class KeyPressEditEventArgs : KeyPressEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyPressEditEventArgs"/> class.
        /// </summary>
        public KeyPressEditEventArgs(int row, int col, KeyPressEventArgs e) : base(e.KeyChar)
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
    /// Represents the method that handles events of <see cref="KeyPressEditEventArgs"/>.
    /// </summary>
    public delegate void KeyPressEditEventHandler(object sender, KeyPressEditEventArgs e);
}
