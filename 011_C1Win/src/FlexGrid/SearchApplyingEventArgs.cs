using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the SearchApplying event.
    /// </summary>
    public class SearchApplyingEventArgs : SearchAppliedEventArgs
    {
        internal SearchApplyingEventArgs(string search, bool highlight, bool filter, bool onlyVisibleColumns, bool onlyVisibleRows)
            : base(search, highlight, filter, onlyVisibleColumns, onlyVisibleRows)
        {
        }

        /// <summary>Gets or sets whether the search should be cancelled.</summary>
        public bool Cancel { get; set; }
    }
}
