using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the RowDetailsApplying event.
    /// </summary>
    public class RowDetailsApplyingEventArgs : EventArgs
    {
        internal RowDetailsApplyingEventArgs(object item)
        {
            Item = item;
        }

        /// <summary>Gets the data item of the row.</summary>
        public object Item { get; }
        /// <summary>Gets or sets whether the row should get no details.</summary>
        public bool Cancel { get; set; }
    }
}
