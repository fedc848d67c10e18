using System.Windows;
using C1.Data.DataSource;

namespace C1.WPF.Data.Entities
{
    /// <summary>
    /// The data source that a page's view sources belong to; a <see cref="ControlHandler"/> given one
    /// serves only that source's views.
    /// </summary>
    public class C1DataSource : DependencyObject, IC1DataSource
    {
    }
}
