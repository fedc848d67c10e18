using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the ShowScrollTip event.
    /// </summary>
    public class ToolTipEventArgs : RowColEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolTipEventArgs"/> class.
        /// </summary>
        public ToolTipEventArgs(int row, int col, string toolTipText) : base(row, col)
        {
            ToolTipText = toolTipText;
        }
        /// <summary>Gets or sets the text of the tip.</summary>
        public string ToolTipText { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="ToolTipEventArgs"/>.
    /// </summary>
    public delegate void RowColToolTipEventHandler(object sender, ToolTipEventArgs e);
}
