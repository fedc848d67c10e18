/*
 * Shows the drop-down list as an input panel containing one stretching column panel, whose
 * children are the item elements exposed by Items. ApplyStyle builds the panel style and five
 * named item styles from ComboBoxStyles. GetActualStyle picks one of those styles per item from
 * its enabled, pressed and hot state, and UpdateStyle copies that choice's colours and border into
 * the item's dynamic style.
 */
using System.Windows.Forms;
using C1.Win.Input.Utils;
using C1.Win.Themes;
using C1.Framework;

namespace C1.Win.Input.View
{
  /// <summary>
  /// Represents the view of the <see cref="ComboBoxDropDown"/> class.
  /// </summary>
  internal class ComboDropDownView : InputPanel, IComboDropDownView
  {
    private ColumnPanel _panel;

    /// <summary>
    /// Initializes a new instance of the <see cref="ComboDropDownView"/> class.
    /// </summary>
    public ComboDropDownView() : base()
    {
      _panel = new ColumnPanel { Style = new Style { HorizontalAlignment = Alignment.Stretch } };
      Children.Add(_panel); 
    }

    public ElementList Items { get => _panel.Children; }
    public Element GetElement() { return this; }

    /// <summary>
    /// Sets height for every item in DropDown.
    /// </summary>
    /// <param name="height">New height of the items.</param>
    public void SetItemHeight(int height)
    {
      // Non-negative heights are scaled to device DPI, while negatives such as -1 pass through
      // unchanged. Only items already in the panel are changed.
      height = height > -1 ? ScaleToDeviceDPI(height) : height;
      foreach (Element e in _panel.Children)
      {
        e.Height = height;
      }
    }

    /// <summary>
    /// Gets current height of items in DropDown.
    /// </summary>
    /// <returns>Current height of the items.</returns>
    public int GetItemHeight()
    {
      // The first item's height is used as the height of all items, and an empty list gives 0.
      if (_panel.Children.Count > 0)
      {
        return _panel.Children[0].Height;
      }
      return 0;
    }

    protected override Style GetActualStyle(string name, Element targetElement)
    {
      // Priority is disabled, then pressed, then hot, then default. A pressed item gets
      // ItemHotPressed when the panel itself, not the item, is hot.
      if (name == "Item")
      {
        Style resultStyle = GetStyle("ItemDefault");
        if (!targetElement.IsEnabled)
        {
          resultStyle = GetStyle("ItemDisabled");
        }
        else if (targetElement.IsPressed)
        {
          resultStyle = GetStyle(IsHot ? "ItemHotPressed" : "ItemPressed");
        }
        else if (targetElement.IsHot)
        {
          resultStyle = GetStyle("ItemHot");
        }
        return resultStyle;
      }
      // Names other than "Item" get no style from this override.
      return null;
    }

    public void ApplyStyle(BaseStyle style, int dpi)
    {
      // The style must be a ComboBoxStyles instance; any other type leaves combobox_style null.
      var combobox_style = style as Styles.ComboBoxStyles;
      if (Style == null) { Style = new Style(); }
      combobox_style.DropDown.ApplyToStyle(Style);
      // The border is cleared after the drop-down style is applied and before DPI scaling.
      Style.Border = Thickness.Empty;
      Style.Font = combobox_style.Font;
      this.ScaleToDPI(Style, dpi);

      // These are registered under the names GetActualStyle looks up, and unlike the panel style
      // they are not DPI-scaled here.
      combobox_style.Item.Default.ApplyToStyle(CreateStyle("ItemDefault"));
      combobox_style.Item.Hot.ApplyToStyle(CreateStyle("ItemHot"));
      combobox_style.Item.Pressed.ApplyToStyle(CreateStyle("ItemPressed"));
      combobox_style.Item.HotPressed.ApplyToStyle(CreateStyle("ItemHotPressed"));
      combobox_style.Item.Disabled.ApplyToStyle(CreateStyle("ItemDisabled"));
    }

    protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
    {
      if (ds.Name == "Item")
      {
        var style = GetActualStyle(ds.Name, targetElement);
        // Only the background, border and fore colour are copied, so layout properties set
        // elsewhere on the item stay unchanged.
        ds.BackBrushProvider = style.BackBrushProvider;
        ds.Border = style.Border;
        ds.BorderBrush = style.BorderBrush;
        ds.ForeColor = style.ForeColor;
        return true;
      }
      return base.UpdateStyle(ds, targetElement);
    }

    bool IComboDropDownView.RightToLeft { get { return RightToLeft; } set { RightToLeft = value; } }
    System.Drawing.Rectangle IComboDropDownView.Bounds { get { return Bounds; } }
    Style IComboDropDownView.Style { get { return Style; } }

  }
}
