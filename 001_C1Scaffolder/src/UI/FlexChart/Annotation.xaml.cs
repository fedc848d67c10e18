/*
 * Lets the user add a chart annotation of a chosen shape to the annotations editor. The editor's
 * own add button is hidden and replaced by a look-alike button that opens a menu of eight
 * annotation types below itself. Picking a type builds a new annotation of that type and passes it
 * to AddListItem, which appends it to the editor's item source and display list and then selects
 * it.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using C1.Web.Mvc;

namespace C1.Scaffolder.UI.FlexChart
{
    /// <summary>
    /// Interaction logic for Annotation.xaml
    /// </summary>
    public partial class Annotation : UserControl
    {
        public Annotation()
        {
            InitializeComponent();
            // Hiding the editor's own add button and copying its Content onto a new button keeps
            // the toolbar looking the same, while a click now offers a choice of types instead of
            // adding one fixed kind of item.
            AnnotationsEditor.AddButton.Visibility = Visibility.Collapsed;
            System.Windows.Controls.Button btn = new System.Windows.Controls.Button() { Content = AnnotationsEditor.AddButton.Content, MinHeight = 24, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };

            AnnotationsEditor.Toolbar.Children.Add(btn);
            ContextMenu contextMenu = new ContextMenu();
            MenuItem circleItem = new MenuItem();
            circleItem.Header = C1.Scaffolder.Localization.Resources.CircleText;
            MenuItem ellipseItem = new MenuItem();
            ellipseItem.Header = C1.Scaffolder.Localization.Resources.EllipseText;
            MenuItem lineItem = new MenuItem();
            lineItem.Header = C1.Scaffolder.Localization.Resources.LineText;
            MenuItem imageItem = new MenuItem();
            imageItem.Header = C1.Scaffolder.Localization.Resources.ImageText;
            MenuItem rectangleItem = new MenuItem();
            rectangleItem.Header = C1.Scaffolder.Localization.Resources.RectangleText;
            MenuItem squareItem = new MenuItem();
            squareItem.Header = C1.Scaffolder.Localization.Resources.SquareText;
            MenuItem polygonItem = new MenuItem();
            polygonItem.Header = C1.Scaffolder.Localization.Resources.PolygonText;
            MenuItem textCircleItem = new MenuItem();
            textCircleItem.Header = C1.Scaffolder.Localization.Resources.Text;

            // Each menu item builds a fresh, default-constructed annotation of its own type and
            // hands it to AddListItem; no other properties are set on it here.
            circleItem.Click += (o, e) =>
            {
                var circle = new C1.Web.Mvc.Circle();
                this.AddListItem(circle);
            };
            ellipseItem.Click += (o, e) =>
            {
                var ellipse = new C1.Web.Mvc.Ellipse();
                this.AddListItem(ellipse);
            };
            imageItem.Click += (o, e) =>
            {
                var image = new C1.Web.Mvc.Image();
                this.AddListItem(image);
            };
            lineItem.Click += (o, e) =>
            {
                var line = new C1.Web.Mvc.Line();
                this.AddListItem(line);
            };
            polygonItem.Click += (o, e) =>
            {
                var polygon = new C1.Web.Mvc.Polygon();
                this.AddListItem(polygon);
            };
            rectangleItem.Click += (o, e) =>
            {
                var rectangle = new C1.Web.Mvc.Rectangle();
                this.AddListItem(rectangle);
            };
            squareItem.Click += (o, e) =>
            {
                var square = new C1.Web.Mvc.Square();
                this.AddListItem(square);
            };
            textCircleItem.Click += (o, e) =>
            {
                var text = new C1.Web.Mvc.Text();
                this.AddListItem(text);
            };
            // The menu lists the items in the order they are added here, not the order in which
            // they were created above.
            contextMenu.Items.Add(circleItem);
            contextMenu.Items.Add(ellipseItem);
            contextMenu.Items.Add(imageItem);
            contextMenu.Items.Add(lineItem);
            contextMenu.Items.Add(polygonItem);
            contextMenu.Items.Add(rectangleItem);
            contextMenu.Items.Add(squareItem);
            contextMenu.Items.Add(textCircleItem);

            btn.ContextMenu = contextMenu;

            // Setting PlacementTarget and Placement before IsOpen anchors the menu just below the
            // button, so an ordinary left click opens it rather than a right click.
            btn.Click += (o, ev) =>
            {
                btn.ContextMenu.PlacementTarget = btn;
                btn.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                ContextMenuService.SetPlacement(btn, PlacementMode.Bottom);
                btn.ContextMenu.IsOpen = true;
            };
        }

        /// <summary>
        /// Keeps the editor's data list and its display list in step: the annotation goes into
        /// ItemsSource, a ListBoxItem showing its ToString text goes into _showList, and the
        /// selector moves to the new entry. ItemsSource must grow first because the index is read
        /// from its Count: with two items already present, Count becomes 3 and SelectedIndex is set
        /// to 2, the new item.
        /// </summary>
        private void AddListItem(AnnotationBase annotation)
        {
            AnnotationsEditor.ItemsSource.Add(annotation);
            AnnotationsEditor._showList.Add(new System.Windows.Controls.ListBoxItem { Content = annotation.ToString() });
            AnnotationsEditor.ItemsSelector.SelectedIndex = AnnotationsEditor.ItemsSource.Count - 1;
        }
    }
}
