using C1.Win.Input.DropDownForm;
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    /// <summary>
    /// ISplitButtonItem interface
    /// </summary>
    internal interface ISplitButtonItem : IDropDownOwner
    {

        /// <summary>
        /// The owner SplitButton.
        /// </summary>
        ISplitButton Button { get; set; }

        /// <summary>
        /// The parent IDropDownOwner.
        /// </summary>
        ISplitButtonItem Parent { get; set; }

        /// <summary>
        /// A collection of ListItem.
        /// </summary>
        ObservableCollection<SplitButtonItem> Items { get; }

        /// <summary>
        ///	Gets or sets whether the split button item's menu popup menu is visible.
        /// </summary>
        bool DroppedDown { get; set; }

        /// <summary>
        /// Gets whether or not the drop-down collection is empty.
        /// </summary>
        bool DropDownIsEmpty { get; }

        /// <summary>
        /// perfrom click event.
        /// </summary>
        void PerformClick();

        /// <summary>
        /// Occurs when the the split button item's menu popup menu is opened.
        /// </summary>
        event EventHandler DropDownOpened;

        /// <summary>
        /// Occurs when the split button item's menu popup menu is closed.
        /// </summary>
        event EventHandler DropDownClosed;

    }
}
