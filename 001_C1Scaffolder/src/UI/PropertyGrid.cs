using System.Windows;
using System.Windows.Forms.Integration;

namespace C1.Scaffolder.UI
{
    /// <summary>
    /// The Windows Forms property grid in a WPF page; its custom tab shows expression settings as text.
    /// </summary>
    public class PropertyGrid : WindowsFormsHost
    {
        readonly System.Windows.Forms.PropertyGrid _grid = new System.Windows.Forms.PropertyGrid();

        public PropertyGrid()
        {
            _grid.PropertyTabs.AddTabType(typeof(CustomTab));
            _grid.PropertyValueChanged += (s, e) => ValueChanged?.Invoke(s, e);
            Child = _grid;
        }

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(PropertyGrid),
                new PropertyMetadata(null, (d, e) => ((PropertyGrid)d)._grid.SelectedObject = e.NewValue));

        public event System.Windows.Forms.PropertyValueChangedEventHandler ValueChanged;
    }
}
