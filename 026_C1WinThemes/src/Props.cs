using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Win.Themes {
  /// <summary>A theme property holding a font size in points.</summary>
  public class FontSizeProp : ThemeItem { public override Type ValueType { get { return typeof(float); } } }

  /// <summary>A theme property holding a value of the enum T.</summary>
  public class EnumProp<T> : ThemeItem where T : struct { public override Type ValueType { get { return typeof(T); } } }

  /// <summary>A theme property holding a boolean.</summary>
  public class BoolProp : ThemeItem { public override Type ValueType { get { return typeof(bool); } } }

  /// <summary>A theme property holding the centre of a radial gradient, in percent of the width and height.</summary>
  public class GradientCenterProp : ThemeItem { public override Type ValueType { get { return typeof(Point); } } }

  /// <summary>A theme property holding a string.</summary>
  public class StringProp : ThemeItem { public override Type ValueType { get { return typeof(string); } } }

  /// <summary>A theme property holding a font family name.</summary>
  public class FontNameProp : ThemeItem { public override Type ValueType { get { return typeof(string); } } }

  /// <summary>A theme property holding an image.</summary>
  public class ImageProp : ThemeItem { public override Type ValueType { get { return typeof(Image); } } }

  /// <summary>A theme property holding a font.</summary>
  public class FontProp : ThemeItem { public override Type ValueType { get { return typeof(Font); } } }

  /// <summary>A theme property holding a thickness (borders, margins, padding).</summary>
  public class ThicknessProp : ThemeItem { public override Type ValueType { get { return typeof(C1.Framework.Thickness); } } }

  /// <summary>A theme property holding the blend of a gradient.</summary>
  public class BlendProp : ThemeItem { public override Type ValueType { get { return typeof(Blend); } } }

  /// <summary>A theme property holding the colour blend of a multi-colour gradient.</summary>
  public class ColorBlendProp : ThemeItem { public override Type ValueType { get { return typeof(ColorBlend); } } }

  /// <summary>A theme property holding a colour.</summary>
  public class ColorProp : ThemeItem { public override Type ValueType { get { return typeof(Color); } } }

  /// <summary>
  /// The theme properties of a sub-item of the data filter: its colours.
  /// </summary>
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public class C1DataFilterSubItemStylePropBag : ThemeItem {
    /// <summary>Adds the colour properties.</summary>
    protected override void InitChildren() {
      this.Children.AddInt(new ColorProp() { Name = "BackColor" });
      this.Children.AddInt(new ColorProp() { Name = "ForeColor" });
    }

    /// <summary>The bag fills its children itself.</summary>
    public override ThemeItemAttrs Attrs {
      get { return ThemeItemAttrs.InitChildren; }
    }
  }
}
