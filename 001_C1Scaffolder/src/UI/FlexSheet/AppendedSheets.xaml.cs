/*
 * Lets the user add sheets to a sheet editor as either bound or unbound, through a menu opened
 * from a button that replaces the editor's own add button. The bound choice is enabled only while
 * the options model behind DataContext is in bound mode. Each DataContext change syncs that state
 * at once and subscribes to the model's BoundModeChanged event to keep it in sync. Edits to
 * DataContext or ModelClass in the editor's inner property grid make the FlexSheetOptionsModel
 * recheck its validity.
 */
using System.Windows.Controls;
using System;
using C1.Web.Mvc.Sheet;
using System.Windows;

using System.Windows.Controls.Primitives;
using C1.Scaffolder.Models.Sheet;
using C1.Scaffolder.Models;
using C1.Scaffolder.Localization;

namespace C1.Scaffolder.UI.FlexSheet
{
    /// <summary>
    /// Interaction logic for AppendedSheets.xaml
    /// </summary>
    public partial class AppendedSheets : UserControl
    {
        /// <summary>
        /// Kept as a field because the bound-mode handler reads the menu's first item after
        /// construction.
        /// </summary>
        ContextMenu contextMenu;
        public AppendedSheets()
        {
            InitializeComponent();
            SheetEditor.AddButton.Visibility = Visibility.Collapsed;
            System.Windows.Controls.Button btn = new System.Windows.Controls.Button() { Content = SheetEditor.AddButton.Content, MinHeight = 24, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };

            SheetEditor.Toolbar.Children.Add(btn);
            // The inner property grid is looked up by name; if it is not found or is of another
            // type, no validity updates are hooked up.
            object itemsEditor = SheetEditor.FindName("ItemsEditor");
            if (itemsEditor != null && itemsEditor is PropertyGrid)
            {
                (itemsEditor as PropertyGrid).ValueChanged += AppendedSheets_PropertyValueChanged;
            }
            contextMenu = new ContextMenu();
            MenuItem bindItem = new MenuItem();
            bindItem.Header = C1.Scaffolder.Localization.Resources.BoundSheet;
            MenuItem unbindItem = new MenuItem();
            unbindItem.Header = C1.Scaffolder.Localization.Resources.UnboundSheet;
            bindItem.Click += (o, e) =>
            {
                var sheet = new BoundSheet<object> { };
                this.AddListItem(sheet);
            };
            unbindItem.Click += (o, e) =>
            {
                var sheet = UnboundSheet.CreateNew();
                this.AddListItem(sheet);
            };
            contextMenu.Items.Add(bindItem);
            contextMenu.Items.Add(unbindItem);

            btn.ContextMenu = contextMenu;
            btn.Click += (o, ev) =>
            {
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                ContextMenuService.SetPlacement(btn, PlacementMode.Bottom);
                btn.ContextMenu.IsOpen = true;
            };
            this.DataContextChanged += AppendedSheets_DataContextChanged;
        }

        private void AppendedSheets_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            // Only changes to these two labelled properties trigger UpdateIsValid; edits to any
            // other property are ignored here.
            if (e.ChangedItem.Label.Equals("DataContext") || e.ChangedItem.Label.Equals("ModelClass"))
            {
                var feModel = this.DataContext as FlexSheetOptionsModel;
                feModel.UpdateIsValid();
            }
        }
        private void AppendedSheets_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Calling the handler directly applies the new model's current mode to the menu at
            // once, before any BoundModeChanged event fires.
            OptionModel_BoundModeChanged(null, EventArgs.Empty);
            var model = DataContext as ControlOptionsModel;
            model.BoundModeChanged += new EventHandler(OptionModel_BoundModeChanged);
        }


        void OptionModel_BoundModeChanged(object sender, EventArgs e)
        {
            if (contextMenu != null && contextMenu.Items.Count > 0)
            {
                // Relies on the bound item having been added to the menu first, at index 0;
                // reordering the items would toggle the unbound item instead.
                var bindMenuItem = contextMenu.Items[0] as MenuItem;
                var feModel = DataContext as ControlOptionsModel;
                bindMenuItem.IsEnabled = feModel.IsBoundMode;
            }
        }

        void AddListItem(Sheet sheet)
        {
            SheetEditor.ItemsSource.Add(sheet);
            SheetEditor._showList.Add(new System.Windows.Controls.ListBoxItem { Content = sheet.ToString() });
            SheetEditor.ItemsSelector.SelectedIndex = SheetEditor.ItemsSource.Count - 1;
        }
    }
}
