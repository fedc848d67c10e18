/*
 * Public combo box contract: an item collection filled directly or from a data source with display
 * and value members. Items can be selected by item, value or index. It also sets drop-down size,
 * style and open state, with events for selection changes and for opening and closing.
 */
using System;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    public interface IComboBox
    {
        bool AllowSpinLoop { get; set; }

        ComboBoxItemCollection Items { get; }

        ComboBoxItemMode ItemMode { get; set; }

        string HtmlPattern { get; set; }

        ComboBoxItem SelectedItem { get; set; }

        object SelectedValue { get; set; }

        int SelectedIndex { get; set; }

        ImageList ItemsImageList { get; set; }

        object ItemsDataSource { get; set; }

        string ItemsDisplayMember { get; set; }

        string ItemsValueMember { get; set; }

        int MaxDropDownItems { get; set; }

        int DropDownWidth { get; set; }

        DropDownStyle DropDownStyle { get; set; }

        int ItemHeight { get; set; }

        bool DroppedDown { get; set; }

        /// <summary>
        /// The optional selectedIndex defaults to -1, the usual no-selection index.
        /// </summary>
        void SetItemsDataSource(object dataSource, int selectedIndex = -1);

        event EventHandler SelectedItemChanged;

        event EventHandler SelectedIndexChanged;

        event EventHandler DropDownOpened;

        event EventHandler DropDownClosed;
    }
}
