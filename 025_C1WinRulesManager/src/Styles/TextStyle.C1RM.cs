/*
 * Holds a text element's font and its fore, back and border colors on top of the inherited
 * padding, margins, border and corners, and copies them into a framework style for painting. One
 * constructor accepts any property list and seeds a null font and empty colors. The other supplies
 * the standard eight properties, a Root path and a StyleGetter delegate, which DefaultStyle
 * invokes. BackColor is tied to the inherited BackBrushProvider: reading prefers the brush's
 * color, and writing clears the brush. Each ShouldSerialize and Reset pair compares against, or
 * copies from, the style that StyleGetter returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.RulesManager.Localization;
using C1.Win.Themes;
using Thickness = C1.Framework.Thickness;
using Corners = C1.Framework.Corners;

namespace C1.Win.RulesManager.Styles
{
  /// <summary>
  /// Class containing attributes that determine how to display rule item text.
  /// </summary>
  public class TextStyle : BaseElementStyle
  {
    #region Constructors
    internal TextStyle(Themes.BaseThemeProvider provider, string name, params Themes.StyledPropertyInfo[] props)
      : base(provider, name, props)
    {
      // A null Font and Color.Empty serve as the unset starting values. They are assigned before a
      // chaining constructor sets Root and StyleGetter.
      Font = null;
      ForeColor = Color.Empty;
      BackColor = Color.Empty;
      BorderColor = Color.Empty;
    }
    /// <summary>
    /// Chains to the general constructor with the eight properties, then stores Root and
    /// StyleGetter. For example, StringsStyle passes a getter that returns the default theme's
    /// Strings.Header, so that object supplies this instance's defaults.
    /// </summary>
    internal TextStyle(Themes.BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter)
      : this(provider, name,
          new Themes.StyledPropertyInfo("Border", typeof(Thickness)),
          new Themes.StyledPropertyInfo("Padding", typeof(Thickness)),
          new Themes.StyledPropertyInfo("Margins", typeof(Thickness)),
          new Themes.StyledPropertyInfo("Corners", typeof(Corners)),
          new Themes.StyledPropertyInfo("ForeColor", typeof(Color)),
          new Themes.StyledPropertyInfo("BackColor", typeof(Color)),
          new Themes.StyledPropertyInfo("BorderColor", typeof(Color)),
          new Themes.StyledPropertyInfo("Font", typeof(Font))
          )
    {
      Root = root;
      StyleGetter = styleGetter;
    }
    #endregion

    #region Font
    /// <summary>
    /// Gets or sets text font of element.
    /// </summary>
    [C1Description("Style.Font", "Gets or sets text font of element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Font Font
    {
      get { return (Font)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeFont()
    {
      return !Equals(Font, Default.Font);
    }
    internal void ResetFont()
    {
      Font = Default.Font;
    }
    #endregion

    #region ForeColor
    /// <summary>
    /// Gets or sets the <see cref="Color"/> used to paint the text.
    /// </summary>
    [C1Description("Style.ForeColor", "Gets or sets the System.Drawing.Color used to paint the text.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color ForeColor
    {
      get { return (Color)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeForeColor()
    {
      return !Equals(ForeColor, Default.ForeColor);
    }
    internal void ResetForeColor()
    {
      ForeColor = Default.ForeColor;
    }
    #endregion

    #region BackColor
    /// <summary>
    /// Gets or sets the <see cref="Color"/> used to paint the background.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [C1Description("Style.BackColor", "Gets or sets the System.Drawing.Color used to paint the background.")]
    public Color BackColor
    {
      get
      {
        // When a brush provider is present, its BackColor takes precedence over the stored value,
        // so a SetBackBrush call changes what this getter reports.
        if (BackBrushProvider != null) return BackBrushProvider.BackColor;
        return (Color)GetProperty();
      }
      set
      {
        // Clearing the brush first makes the assigned color the one the getter returns; otherwise
        // the brush's color would keep overriding it.
        BackBrushProvider = null;
        SetProperty(value);
      }
    }
    internal bool ShouldSerializeBackColor()
    {
      // Compares the effective color, so a color that comes from a brush also counts as a
      // difference from the default.
      return !Equals(BackColor, Default.BackColor);
    }
    internal void ResetBackColor()
    {
      BackColor = Default.BackColor;
    }
    #endregion

    #region BorderColor
    /// <summary>
    /// Gets or sets the <see cref="Color"/> used to draw the border around the element.
    /// </summary>
    [C1Description("Style.BorderColor", "Gets or sets the System.Drawing.Color used to draw the border around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Color BorderColor
    {
      get { return (Color)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeBorderColor()
    {
      return !Equals(BorderColor, Default.BorderColor);
    }
    internal void ResetBorderColor()
    {
      BorderColor = Default.BorderColor;
    }
    #endregion

    #region C1Style overrides
    public override bool ApplyToStyle(C1.Framework.Style dst)
    {
      if (dst == null) return false;
      base.ApplyToStyle(dst);

      dst.Font = Font;
      dst.BorderColor = BorderColor;
      dst.ForeColor = ForeColor;

      // The background is applied only when the target already holds a BackgroundBrushProvider.
      // The brush settings are copied into that existing object, then BackColor is set, so a
      // target without one keeps its own background.
      if (dst.BackBrushProvider is C1.Framework.BackgroundBrushProvider p)
      {
        p.Copy(BackBrushProvider);
        dst.BackColor = BackColor;
      }

      return true;
    }
    #endregion

    #region Misc
    protected override BaseStyle DefaultStyle
    {
      get
      {
        // Whatever the delegate returns becomes the default. Default casts it with as, so a result
        // that is not a TextStyle leaves Default null.
        return StyleGetter();
      }
    }

    public override BaseStyle Clone()
    {
      // The cast requires the provider to be a RulesThemeProvider; any other provider type throws
      // InvalidCastException. The clone keeps Name, Root and StyleGetter, and Copy then transfers
      // all values.
      var clone = new TextStyle((RulesThemeProvider)ThemeProvider, Name, Root, StyleGetter);
      clone.Copy(this);
      return clone;
    }

    private Func<BaseStyle> StyleGetter { get; set; }

    private TextStyle Default
    {
      get { return DefaultStyle as TextStyle; }
    }
    #endregion
  }
}
