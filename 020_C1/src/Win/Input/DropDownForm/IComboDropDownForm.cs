/*
 * Drop-down form contract for combo boxes, adding item population, highlight lookup, selected item
 * access, scrolling to an item and moving to the next item.
 */
using System;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input.DropDownForm
{
    internal interface IComboDropDownForm : IDropDownForm, IDisposable
    {
        void Populate();

        int GetHighlightItemIndex();

        ComboBoxItem SelectedItem { get; set; }

        void ScrollToItem(ComboBoxItem item);

        void SelectNextItem();
    }
}
