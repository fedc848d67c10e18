using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the SearchApplied event.
    /// </summary>
    public class SearchAppliedEventArgs : EventArgs
    {
        internal SearchAppliedEventArgs(string search, bool highlight, bool filter, bool onlyVisibleColumns, bool onlyVisibleRows)
        {
            Search = search;
            Highlight = highlight;
            Filter = filter;
            OnlyVisibleColumns = onlyVisibleColumns;
            OnlyVisibleRows = onlyVisibleRows;
        }

        /// <summary>Gets the searched text.</summary>
        public string Search { get; }
        /// <summary>Gets whether matches are highlighted.</summary>
        public bool Highlight { get; }
        /// <summary>Gets whether rows without matches are filtered out.</summary>
        public bool Filter { get; }
        /// <summary>Gets whether only visible columns are searched.</summary>
        public bool OnlyVisibleColumns { get; }
        /// <summary>Gets whether only visible rows are searched.</summary>
        public bool OnlyVisibleRows { get; }
    }
}
