/*
 * Carries the dragged list view item, its pivot field and the source list view during a drag;
 * Valid requires all three to be non-null.
 */
namespace C1.Scaffolder.UI
{
    using System.Windows;
    using System.Windows.Controls;

    internal class PivotDragEventData
    {
        public ListViewItem Item { get; set; }

        public C1.Web.Mvc.Olap.PivotFieldBase Data { get; set; }

        public ListView Source { get; set; }

        public bool Valid
        {
            get { return this.Item != null && this.Data != null && this.Source != null; }
        }
    }
}
