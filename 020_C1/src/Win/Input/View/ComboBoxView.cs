/*
 * Extends the text box view with a drop-down arrow button docked on the right, whose clicks are
 * forwarded as DropDownClick. The IsDroppedDown flag makes the view use the "Focused" style while
 * the list is open, and changing it triggers a repaint. ApplyStyle centres and pads the button
 * after the base styling.
 */
using System;
using System.Windows.Forms;
using C1.Win.Input.Styles;
using C1.Win.Input.Utils;
using C1.Win.Themes;
using C1.Framework;

namespace C1.Win.Input.View
{
  /// <summary>
  /// Represents the view of C1ComboBox.
  /// </summary>
  internal class ComboBoxView : TextBoxView, IComboBoxView
  {
    private readonly ButtonElement _dropDownButton;
    /// <summary>
    /// Drawing state only, changed through IsDroppedDown.
    /// </summary>
    private bool _isDroppedDown;

    /// <summary>
    /// Initializes a new instance of the <see cref="ComboBoxView"/> class.
    /// </summary>
    public ComboBoxView() : base()
    {
      var icon = Glyphs.ArrowDown;
      icon.Size = Consts.ArrowDown_GlyphSize;

      _dropDownButton = new ButtonElement { HitTestable = true };
      _dropDownButton.Click += DropDownButton_Click;
      _dropDownButton.Children.Add(IconElement.CreateElement(icon));
      AddChild(_dropDownButton, DockStyle.Right);
    }

    public override void Dispose()
    {
      base.Dispose();
      _dropDownButton.Style?.Dispose();
      _dropDownButton.Click -= DropDownButton_Click;
      _dropDownButton.ClearChildren();
    }

    protected override Style GetActualStyle(string name)
    {
      // While the list is open, an enabled and editable box keeps its focused look regardless of
      // real focus. Disabled or read-only boxes fall through to the base choice.
      if (IsEnabled && !ReadOnly && _isDroppedDown)
      {
        return GetStyle("Focused");
      }

      return base.GetActualStyle(name);
    }

    public override void ApplyStyle(BaseStyle style)
    {
      base.ApplyStyle(style);
      // The button may have no style yet, so one is created. This runs after base.ApplyStyle so
      // these alignment and padding values are not overwritten.
      if (_dropDownButton.Style == null) { _dropDownButton.Style = new Style(); }
      _dropDownButton.Style.HorizontalAlignment = Alignment.Center;
      _dropDownButton.Style.VerticalAlignment = Alignment.Center;
      _dropDownButton.Style.Padding = new Thickness(3, 0);
    }

    /// <summary>
    /// Should return Element representing the view.
    /// </summary>
    public Element GetElement()
    {
      return this;
    }

    /// <summary>
    /// Marks whether the view is in the DroppedDown state.
    /// </summary>
    public bool IsDroppedDown
    {
      get
      {
        return _isDroppedDown;
      }
      set
      {
        // Equal values are skipped, so no repaint happens without a change.
        if (_isDroppedDown != value)
        {
          _isDroppedDown = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Called when DropDownButton clicked.
    /// </summary>
    public event EventHandler DropDownClick;

    private void DropDownButton_Click(object sender, EventArgs e)
    {
      DropDownClick?.Invoke(this, EventArgs.Empty);
    }

    bool ITextBoxView.IsHot { get { return IsHot; } set { IsHot = value; } }
    bool ITextBoxView.Focused { get { return Focused; } }
    void ITextBoxView.Invalidate() { Invalidate(); }

    void IInputView.RescaleConstantsForDpi(int deviceDpi)
    {
      base.RescaleConstantsForDpi(deviceDpi);
    }
  }
}
