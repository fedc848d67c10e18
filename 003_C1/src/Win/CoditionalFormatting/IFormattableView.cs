using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Win.CoditionalFormatting
{
    /// <summary>
    /// A view of items and fields whose items conditional formatting rules can style
    /// (the grid implements it; the rules manager uses it).
    /// </summary>
    public interface IFormattableView
    {
        /// <summary>
        /// Occurs when an item is formatted; the handler sets the style of the item.
        /// </summary>
        event EventHandler<ItemFormattingEventArgs> ItemFormatting;

        /// <summary>
        /// Occurs when the data of the view changes.
        /// </summary>
        event ListChangedEventHandler DataChanged;

        /// <summary>
        /// Gets the value of a field of an item.
        /// </summary>
        object GetValue(int item, string field);

        /// <summary>
        /// Gets the names of the fields.
        /// </summary>
        IEnumerable<string> GetFieldNames();

        /// <summary>
        /// Repaints the view.
        /// </summary>
        void UpdateView();

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        int GetItemCount();
    }
}
