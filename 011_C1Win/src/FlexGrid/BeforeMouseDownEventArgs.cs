using System;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the BeforeMouseDown and BeforeDoubleClick events.
    /// </summary>
    public class BeforeMouseDownEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BeforeMouseDownEventArgs"/> class from a mouse event.
        /// </summary>
        public BeforeMouseDownEventArgs(MouseEventArgs e) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
        }

        internal BeforeMouseDownEventArgs(Control ctl, MouseButtons buttons, int clicks)
            : this(new MouseEventArgs(buttons, clicks, ctl.PointToClient(Control.MousePosition).X, ctl.PointToClient(Control.MousePosition).Y, 0))
        {
        }

        /// <summary>Gets or sets whether the grid should ignore the mouse action.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Represents the method that handles the BeforeMouseDown event.
    /// </summary>
    public delegate void BeforeMouseDownEventHandler(object sender, BeforeMouseDownEventArgs e);
}
