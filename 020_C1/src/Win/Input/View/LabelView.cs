/*
 * A label view that cannot take focus or hits. ApplyStyle fills a default style and its disabled
 * counterpart from LabelStyles with the same padding, margins, font and border. It then applies
 * each state's settings and scales each style to device DPI.
 */
using System.Windows.Forms;
using C1.Win.Themes;
using C1.Framework;

using C1.Win.Input.Styles;

namespace C1.Win.Input.View
{
  internal class LabelView : ContentView, ILabelView
  {
    public LabelView() : base()
    {
      Focusable = false;
      HitTestable = false;
    }

    public void Dispose()
    {
      this.ClearChildren();
      Style?.Dispose();
    }

    public void ApplyStyle(BaseStyle style)
    {
      // Both styles are created once and reused, so later calls overwrite their values instead of
      // replacing them.
      if (this.Style == null) { this.Style = new Style("LabelDefault"); }
      if (this.Style.Disabled == null) { this.Style.Disabled = new Style("LabelDisabled"); }
      var label_style = style as LabelStyles;
      Style.Padding = label_style.Padding;
      Style.Margins = label_style.Margins;
      Style.Font = label_style.Font;
      Style.Border = label_style.Border;
      label_style.Default.ApplyToStyle(Style);
      // Each style is scaled on its own after receiving unscaled values from LabelStyles.
      ScaleToDeviceDPI(Style);
      Style.Disabled.Padding = label_style.Padding;
      Style.Disabled.Margins = label_style.Margins;
      Style.Disabled.Font = label_style.Font;
      Style.Disabled.Border = label_style.Border;
      label_style.Disabled.ApplyToStyle(Style.Disabled);
      ScaleToDeviceDPI(Style.Disabled);
    }

    void IInputView.RescaleConstantsForDpi(int deviceDpi)
    {
      base.RescaleConstantsForDpi(deviceDpi);
    }
  }
}
