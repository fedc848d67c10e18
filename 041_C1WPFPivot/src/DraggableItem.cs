using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Pivot
{
    /// <summary>
    /// The presenter of a field in a <see cref="FlexPivotPanel"/> list: once loaded it registers with its panel, which lets the
    /// user drag it to another list and open its menu.
    /// </summary>
    public class DraggableItem : ContentControl
    {
        public DraggableItem()
        {
            Loaded += (s, e) =>
            {
                var panel = Util.FindAncestorOrSelf<FlexPivotPanel>(this);
                if (panel != null)
                    panel.RegisterFlexPivotFieldPresenter(this);
            };
        }
    }
}
