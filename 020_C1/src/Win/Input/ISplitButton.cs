using C1.Win.Input.Base;
using C1.Win.Input.Styles;
using System;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    /// <summary>
    /// One contract combines the button, the root of the item tree (as ISplitButtonItem) and the
    /// drop-down owner.
    /// </summary>
    internal interface ISplitButton : IButton, IButtonControl, ISplitButtonItem, DropDownForm.IDropDownOwner
    {

        /// <summary>
        /// Read-only here, since the control reports its own DPI.
        /// </summary>
        int DeviceDpi { get; }

        /// <summary>
        /// Styles
        /// </summary>
        SplitButtonStyles Styles { get; }

        /// <summary>
        /// Gets or sets the <see cref="T:System.Windows.Forms.ImageList"/> that contains the <see cref="P:C1.Win.Input.SplitButtonItem.ImageIndex"/>or <see cref="P:C1.Win.Input.SplitButtonItem.ImageKey"/> assigned to the items.
        /// </summary>
        ImageList ItemsImageList { get; set; }

        #region Events

        /// <summary>
        /// Occurs when the <see cref="T:C1.Win.Input.SplitButton"/> control is clicked.
        /// </summary>
        event EventHandler<ItemClickedEventArgs> ItemClicked;


        /// <summary>
        /// Raise ItemClicked event.
        /// </summary>
        /// <param name="args"></param>
        void RaiseItemClicked(ItemClickedEventArgs args);

        #endregion
    }
}
