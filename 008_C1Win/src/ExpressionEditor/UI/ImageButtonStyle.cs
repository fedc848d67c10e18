/*
 * Top-level style for the panel's image buttons. It adds Padding, Margins and Border to the
 * inherited colors and owns Hot and Pressed sub-styles, whose names are resolved against the
 * default theme by BaseImageButtonStyle.DefaultStyle. ApplyToStyle pushes colors and geometry into
 * a C1.Framework.Style and its Hot and Pressed children, so all three states share the same
 * padding, margins and border. The ShouldSerialize and Reset helpers compare with the default
 * theme's ImageButton style, or with constructor-matching fallbacks when no provider is available.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.Themes;

using C1.ExpressionEditor.Resources;
using C1.Win.ExpressionEditor.Localization;
using C1.Win.ExpressionEditor.Util;
using C1.Framework;

namespace C1.Win.ExpressionEditor.UI
{
  /// <summary>
  /// Image button style class.
  /// </summary>
  public class ImageButtonStyle : BaseImageButtonStyle
  {
    /// <summary>
    /// The property list must declare every key the getters read, including Hot and Pressed.
    /// Otherwise GetProperty and SetProperty have no slot for them.
    /// </summary>
    internal ImageButtonStyle(PanelThemeProvider provider)
      : base(provider, "ImageButton", new StyledPropertyInfo[]
        { 
          new StyledPropertyInfo("BackColor", typeof(Color)),
          new StyledPropertyInfo("ForeColor", typeof(Color)),          
          new StyledPropertyInfo("BorderColor", typeof(Color)),
          new StyledPropertyInfo("Padding", typeof(Thickness)),
          new StyledPropertyInfo("Margins", typeof(Thickness)),
          new StyledPropertyInfo("Border", typeof(Thickness)),
          new StyledPropertyInfo("Hot", typeof(BaseImageButtonStyle)),
          new StyledPropertyInfo("Pressed", typeof(BaseImageButtonStyle)),
        })
    {
      // These starting values match the fallbacks used by the Reset and ShouldSerialize helpers:
      // empty Padding and Margins and a Border of 1.
      Padding = Thickness.Empty;
      Margins = Thickness.Empty;
      Border = new Thickness(1);
      // The sub-style names become "ImageButton\Hot" and "ImageButton\Pressed", which are exactly
      // the cases BaseImageButtonStyle.DefaultStyle accepts. Any other name would make
      // DefaultStyle throw.
      SetProperty("Hot", new BaseImageButtonStyle(provider, Name + "\\Hot"));
      SetProperty("Pressed", new BaseImageButtonStyle(provider, Name + "\\Pressed"));
    }

    #region  properties
    /// <summary>
    /// Gets or sets the thickness of the padding between the element edges and its
    /// content.
    /// </summary>
    [C1Description("Style.Padding", "Gets or sets the thickness of the padding between the element edges and its content.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Thickness Padding
    {
      get { return (Thickness)GetProperty("Padding"); }
      set { SetProperty("Padding", value); }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal bool ShouldSerializePadding()
    {
      // When there is no provider, DefaultImageButtonStyle is null and the value is compared with
      // Thickness.Empty instead.
      return !Padding.Equals(DefaultImageButtonStyle?.Padding ?? Thickness.Empty);
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal void ResetPadding()
    {
      Padding = DefaultImageButtonStyle?.Padding ?? Thickness.Empty;
    }

    /// <summary>
    /// Gets or sets the thickness of the margins around the element.
    /// </summary>
    [C1Description("Style.Margins", "Gets or sets the thickness of the margins around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Thickness Margins
    {
      get { return (Thickness)GetProperty("Margins"); }
      set { SetProperty("Margins", value); }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal bool ShouldSerializeMargins()
    {
      return !Margins.Equals(DefaultImageButtonStyle?.Margins ?? Thickness.Empty);
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal void ResetMargins()
    {
      Margins = DefaultImageButtonStyle?.Margins ?? Thickness.Empty;
    }

    /// <summary>
    /// Gets or sets the thickness of the border around the element.
    /// </summary>
    [C1Description("Style.Border", "Gets or sets the thickness of the border around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Thickness Border
    {
      get { return (Thickness)GetProperty("Border"); }
      set { SetProperty("Border", value); }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal bool ShouldSerializeBorder()
    {
      // The fallback here is a thickness of 1, matching the constructor, not Empty.
      return !Border.Equals(DefaultImageButtonStyle?.Border ?? new Thickness(1));
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal void ResetBorder()
    {
      Border = DefaultImageButtonStyle?.Border ?? new Thickness(1);
    }

    /// <summary>
    /// Gets or sets the style to be used when the element is hot.
    /// </summary>
    [C1Description("Style.Hot", "Gets or sets the style to be used when the element is hot.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public BaseImageButtonStyle Hot
    {
      // The setter goes through UpdateStyle rather than SetProperty, like the theme's style-valued
      // properties.
      get { return (BaseImageButtonStyle)GetProperty("Hot"); }
      set { UpdateStyle("Hot", value); }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal bool ShouldSerializeHot()
    {
      // Serialization of Hot depends on the sub-style's IsDefault, not on comparing one property
      // value.
      return !Hot.IsDefault;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal void ResetHot()
    {
      Hot.Reset();
    }

    /// <summary>
    /// Gets or sets the style to be used when the element is pressed.
    /// </summary>
    [C1Description("Style.Pressed", "Gets or sets the style to be used when the element is pressed.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public BaseImageButtonStyle Pressed
    {
      get { return (BaseImageButtonStyle)GetProperty("Pressed"); }
      set { UpdateStyle("Pressed", value); }
    }
    #endregion
        [System.Reflection.Obfuscation(Exclude = true)]
    internal bool ShouldSerializePressed()
    {
      return !Pressed.IsDefault;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    internal void ResetPressed()
    {
      Pressed.Reset();
    }
    #region overrides
    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns>A copy of this instance.</returns>
    public override C1.Win.Themes.BaseStyle Clone()
    {
      // The fresh instance builds its own Hot and Pressed sub-styles in its constructor before
      // Copy transfers this style's values.
      ImageButtonStyle ans = new ImageButtonStyle((PanelThemeProvider)ThemeProvider);
      ans.Copy(this);
      return ans;
    }

    /// <summary>
    /// Applies options of the specified style to the current style.
    /// </summary>
    /// <param name="dst">Destination style.</param>
    /// <returns>If an options has been changed then true is returned, otherwise false.</returns>
    public override bool ApplyToStyle(C1.Framework.Style dst)
    {
      // The base call applies the inherited color properties and turns off WordWrap before the
      // geometry is added.
      base.ApplyToStyle(dst);

      // Only Margins goes through HighDpiHelper.Scale. Padding and Border are copied unscaled to
      // all three states.
      Thickness margin = HighDpiHelper.Scale(Margins);

      dst.Padding = Padding;
      dst.Margins = margin;
      dst.Border = Border;
      // The Hot and Pressed children of dst are created on demand so the sub-styles always have a
      // target.
      if (dst.Hot == null)
        dst.Hot = new C1.Framework.Style();
      // The Hot sub-style supplies its own colors. Its geometry is then overwritten with the
      // parent's values, so hot and normal buttons keep the same size.
      Hot.ApplyToStyle(dst.Hot);
      dst.Hot.Padding = Padding;
      dst.Hot.Margins = margin;
      dst.Hot.Border = Border;
      if (dst.Pressed == null)
        dst.Pressed = new C1.Framework.Style();
      Pressed.ApplyToStyle(dst.Pressed);
      dst.Pressed.Padding = Padding;
      dst.Pressed.Margins = margin;
      dst.Pressed.Border = Border;
      // Always reports a change, whatever dst held before.
      return true;
    }

    /// <summary>
    /// Resolves through BaseImageButtonStyle.DefaultStyle, which for the name "ImageButton" returns
    /// the default theme's ImageButton. It is null when ThemeProvider is null, which is why callers
    /// use ?. with fallbacks.
    /// </summary>
    private ImageButtonStyle DefaultImageButtonStyle { get { return (ImageButtonStyle)DefaultStyle; } }
    #endregion
  }
}
