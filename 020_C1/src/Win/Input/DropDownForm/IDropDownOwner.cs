using C1.Framework;
using C1.Win.Themes;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input.DropDownForm
{
    /// <summary>
    /// IDropDownOwner interface
    /// </summary>
    internal interface IDropDownOwner
    {
        /// <summary>
        /// get the owner control.
        /// </summary>
        Control HostControl { get; }

        /// <summary>
        /// Gets whether the host control is RTL.
        /// </summary>
        bool IsRightToLeft { get; }

        /// <summary>
        /// Gets the element which needs to be rendered
        /// </summary>
        Element ContentElement { get; }

        /// <summary>
        /// Gets or sets ClosingUp
        /// </summary>
        bool ClosingUp { get; set; }

        /// <summary>
        /// Gets the IDropDownForm which the owner control used to show
        /// </summary>
        IDropDownForm DropdDownForm { get; }

        /// <summary>
        /// Gets whether the popup is sticking to the side border.
        /// </summary>
        bool StickPopupToSideBorder { get; }

        /// <summary>
        /// Gets the IDropDownForm which hosts the owner control
        /// </summary>
        IDropDownForm HostDropDownForm { get; }

        /// <summary>
        /// Close the drop-down form
        /// </summary>
        void CloseForm();

        /// <summary>
        /// Destroy the drop-down form
        /// </summary>
        void DestroyForm();

        /// <summary>
        /// Get the composite control which can receive the focus
        /// </summary>
        /// <returns></returns>
        Control GetFocusableControl();

        /// <summary>
        /// Cancel the changes
        /// </summary>
        void OnCancelChanges();

        /// <summary>
        /// fire DropDownClosed event
        /// </summary>
        void OnCloseUp();

        /// <summary>
        /// fire the DropDown event
        /// </summary>
        void OnDroppedDown();

        /// <summary>
        /// Commit changes
        /// </summary>
        /// <param name="clickedElement"></param>
        void OnPostChanges(Element clickedElement);
    }
}
