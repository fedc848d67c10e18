using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the GetCellErrorInfo and GetRowErrorInfo events.
    /// </summary>
    public class GetErrorInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetErrorInfoEventArgs"/> class.
        /// </summary>
        public GetErrorInfoEventArgs(int row, int col)
        {
            Row = row;
            Col = col;
        }
        /// <summary>Gets the index of the row.</summary>
        public int Row { get; }
        /// <summary>Gets the index of the column.</summary>
        public int Col { get; }
        /// <summary>Gets or sets the error text shown for the cell or row.</summary>
        public string ErrorText { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="GetErrorInfoEventArgs"/>.
    /// </summary>
    public delegate void GetErrorInfoEventHandler(object sender, GetErrorInfoEventArgs e);
}
