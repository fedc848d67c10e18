using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace C1.Scaffolder.UI
{
    /// <summary>
    /// Edits a list of settings objects: the list on the left, the selected item's settings on the right.
    /// </summary>
    public class CollectionEditor : UserControl
    {
        internal readonly ObservableCollection<ListBoxItem> _showList = new ObservableCollection<ListBoxItem>();

        public CollectionEditor()
        {
            var editor = new PropertyGrid();
            AddButton = new Button { Content = "Add", MinHeight = 24 };
            var removeButton = new Button { Content = "Remove", MinHeight = 24 };
            Toolbar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Toolbar.Children.Add(AddButton);
            Toolbar.Children.Add(removeButton);
            ItemsSelector = new ListBox { ItemsSource = _showList, MinWidth = 150 };
            NameScope.SetNameScope(this, new NameScope());
            RegisterName("ItemsEditor", editor);

            var panel = new DockPanel();
            DockPanel.SetDock(Toolbar, Dock.Top);
            DockPanel.SetDock(ItemsSelector, Dock.Left);
            panel.Children.Add(Toolbar);
            panel.Children.Add(ItemsSelector);
            panel.Children.Add(editor);
            Content = panel;

            ItemsSelector.SelectionChanged += (s, e) => editor.SelectedObject = ItemsSelector.SelectedIndex < 0 ? null : ItemsSource[ItemsSelector.SelectedIndex];
            // The stock button adds an item of the list's own item type, when that type can be created.
            AddButton.Click += (s, e) =>
            {
                var type = ItemsSource.GetType().GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
                    .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
                if (type == null || type.IsAbstract || type.IsInterface)
                {
                    return;
                }

                var item = Activator.CreateInstance(type);
                ItemsSource.Add(item);
                _showList.Add(new ListBoxItem { Content = item.ToString() });
                ItemsSelector.SelectedIndex = ItemsSource.Count - 1;
            };
            removeButton.Click += (s, e) =>
            {
                var index = ItemsSelector.SelectedIndex;
                if (index >= 0)
                {
                    ItemsSource.RemoveAt(index);
                    _showList.RemoveAt(index);
                }
            };
        }

        public Button AddButton { get; private set; }

        public StackPanel Toolbar { get; private set; }

        public ListBox ItemsSelector { get; private set; }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IList), typeof(CollectionEditor), new PropertyMetadata(null, OnItemsSourceChanged));

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (CollectionEditor)d;
            editor._showList.Clear();
            foreach (var item in (IList)e.NewValue ?? new object[0])
            {
                editor._showList.Add(new ListBoxItem { Content = item.ToString() });
            }
        }
    }
}
