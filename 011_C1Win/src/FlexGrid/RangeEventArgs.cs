using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the events that change the selection or the visible range.
    /// </summary>
    public class RangeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RangeEventArgs"/> class.
        /// </summary>
        public RangeEventArgs(CellRange oldRange, CellRange newRange)
        {
            OldRange = oldRange;
            NewRange = newRange;
        }
        /// <summary>Gets the range before the change.</summary>
        public CellRange OldRange { get; }
        /// <summary>Gets the range after the change.</summary>
        public CellRange NewRange { get; }
        /// <summary>Gets or sets whether the change should be cancelled.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="RangeEventArgs"/>.
    /// </summary>
    public delegate void RangeEventHandler(object sender, RangeEventArgs e);
}
