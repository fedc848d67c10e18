using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the BeforeSubtotal and AfterSubtotal events.
    /// </summary>
    public class SubtotalEventArgs : EventArgs
    {
        internal SubtotalEventArgs(AggregateEnum function, int level, int groupFrom, int groupTo, int totalOn, string caption,
            int row, bool newRow, int top, int bottom, object aggregateValue, CellStyle style)
        {
            AggregateFunction = function;
            Level = level;
            GroupFrom = groupFrom;
            GroupTo = groupTo;
            TotalOn = totalOn;
            Caption = caption;
            Row = row;
            NewRow = newRow;
            Top = top;
            Bottom = bottom;
            AggregateValue = aggregateValue;
            Style = style;
        }

        /// <summary>Gets the aggregate function.</summary>
        public AggregateEnum AggregateFunction { get; }
        /// <summary>Gets the outline level of the subtotal.</summary>
        public int Level { get; }
        /// <summary>Gets the first column that defines the group.</summary>
        public int GroupFrom { get; }
        /// <summary>Gets the last column that defines the group.</summary>
        public int GroupTo { get; }
        /// <summary>Gets the column being totalled.</summary>
        public int TotalOn { get; }
        /// <summary>Gets the index of the subtotal row.</summary>
        public int Row { get; }
        /// <summary>Gets whether a new row is inserted for the subtotal.</summary>
        public bool NewRow { get; }
        /// <summary>Gets the first data row of the group.</summary>
        public int Top { get; }
        /// <summary>Gets the last data row of the group.</summary>
        public int Bottom { get; }
        /// <summary>Gets or sets the caption of the subtotal row.</summary>
        public string Caption { get; set; }
        /// <summary>Gets or sets the value of the aggregate.</summary>
        public object AggregateValue { get; set; }
        /// <summary>Gets or sets the style of the subtotal row.</summary>
        public CellStyle Style { get; set; }
        /// <summary>Gets or sets whether the subtotal should be skipped.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Represents the method that handles the BeforeSubtotal and AfterSubtotal events.
    /// </summary>
    public delegate void SubtotalEventHandler(object sender, SubtotalEventArgs e);
}
