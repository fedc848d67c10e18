using C1.Framework;
using C1.Win.Input.DropDownForm;
using System;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    /// <summary>
    /// ISplitButtonItemComponent interface
    /// </summary>
    internal interface ISplitButtonItemComponent : ISplitButtonItem, IDropDownOwner
    {

        /// <summary>
        /// Gets or sets whether a CheckBox appears next to a split button item and whether the CheckBox is checked.
        /// </summary>
        bool CheckOnClick { get; set; }

        /// <summary>
        ///  The caption of split button item.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Returns or sets the check state of a split button item.
        /// </summary>
        bool Checked { get; set; }

        /// <summary>
        /// Gets or sets the dialog-box result produced in a modal form by clicking the item.
        /// </summary>
        DialogResult DialogResult { get; set; }

        /// <summary>
        /// Gets or sets the image that is displayed on a control. Returns An object based on the Image class representing the image associated with the control or null.
        /// </summary>
        C1Icon Icon { get; set; }

        /// <summary>
        /// Gets or sets the image that is displayed on a SplitButtonItem.
        /// </summary>
        int ImageIndex { get; set; }

        /// <summary>
        /// Gets or sets the key accessor for the image in the <see cref="P:C1.Win.Input.SplitButtonItem.ImageList"/> that is displayed on a SplitButtonItem.
        /// </summary>
        string ImageKey { get; set; }

        /// <summary>
        /// Gets the images for the button. 
        /// </summary>
        ImageList ImageList { get; }

        /// <summary>
        /// Gets whether the split button item is enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Returns or sets the visibility of a split button item.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Returns or sets the data associated with a split button item.
        /// </summary>
        /// <remarks>Throws if item doesn't support adding data</remarks>
        object Tag { get; set; }

        /// <summary>
        /// Occurs when the split button item is clicked.
        /// </summary>
        event EventHandler Click;
    }
}
