using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the BeforeSort and AfterSort events.
    /// </summary>
    public class SortColEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortColEventArgs"/> class.
        /// </summary>
        public SortColEventArgs(int col, SortFlags order)
        {
            Col = col;
            Order = order;
        }
        /// <summary>Gets the index of the sorted column.</summary>
        public int Col { get; }
        /// <summary>Gets or sets the order of the sort.</summary>
        public SortFlags Order { get; set; }
        /// <summary>Gets or sets whether the sort should be cancelled.</summary>
        public bool Cancel { get; set; }
        /// <summary>Gets or sets whether the handler did the sort itself.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="SortColEventArgs"/>.
    /// </summary>
    public delegate void SortColEventHandler(object sender, SortColEventArgs e);
}
