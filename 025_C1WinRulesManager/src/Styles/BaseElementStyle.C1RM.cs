using System.ComponentModel;
using C1.Win.RulesManager.Localization;
using C1.Win.Themes;
using Thickness = C1.Framework.Thickness;
using Corners = C1.Framework.Corners;

namespace C1.Win.RulesManager.Styles
{
  /// <summary>
  /// Base class that containing attributes to determine how to display any element.
  /// </summary>
  public abstract class BaseElementStyle : BaseC1FrameworkStyle
  {
    /// <summary>
    /// Initializes a new instance of the BaseElementStyle class.
    /// </summary>
    internal BaseElementStyle(Themes.BaseThemeProvider provider, string name, params Themes.StyledPropertyInfo[] props)
      : base(provider, name, props)
    {
      // All sizes start empty; derived constructors and the theme fill in real values.
      Padding = Thickness.Empty;
      Margins = Thickness.Empty;
      Border = Thickness.Empty;

      Corners = Corners.Empty;
    }

    #region Element properties

    #region Padding
    /// <summary>
    /// Gets or sets the thickness of the padding between the element edges and its content.
    /// </summary>
    [C1Description("Style.Padding", "Gets or sets the thickness of the padding between the element edges and its content.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Thickness Padding
    {
      get { return (Thickness)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializePadding()
    {
      // Compares with the theme default of the same type, so the designer writes only differing
      // padding.
      return !Equals(Padding, Default.Padding);
    }
    internal void ResetPadding()
    {
      Padding = Default.Padding;
    }
    #endregion

    #region Margins
    /// <summary>
    /// Gets or sets the thickness of the margins around the element.
    /// </summary>
    [C1Description("Style.Margins", "Gets or sets the thickness of the margins around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Thickness Margins
    {
      get { return (Thickness)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeMargins()
    {
      return !Equals(Margins, Default.Margins);
    }
    internal void ResetMargins()
    {
      Margins = Default.Margins;
    }
    #endregion

    #region Border
    /// <summary>
    /// Gets or sets the thickness of the border around the element.
    /// </summary>
    [C1Description("Style.Border", "Gets or sets the thickness of the border around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Thickness Border
    {
      get { return (Thickness)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeBorder()
    {
      return !Equals(Border, Default.Border);
    }
    internal void ResetBorder()
    {
      Border = Default.Border;
    }
    #endregion

    #region Corners
    /// <summary>
    /// Gets or sets corners of the element.
    /// </summary>
    [C1Description("Style.Corners", "Gets or sets corners of the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Corners Corners
    {
      get { return (Corners)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeCorners()
    {
      return !Equals(Corners, Default.Corners);
    }
    internal void ResetCorners()
    {
      Corners = Default.Corners;
    }
    #endregion

    public override bool ApplyToStyle(C1.Framework.Style dst)
    {
      if (dst == null) return false;
      // The base call runs first, then the scaled geometry is written over the values it set.
      base.ApplyToStyle(dst);

      // Stored values are in logical units; HighDpi.Scale converts them to device pixels for the
      // current DPI, for example a padding of 4 at 150% becomes about 6.
      dst.Padding = Util.HighDpi.Scale(Padding);
      dst.Margins = Util.HighDpi.Scale(Margins);
      dst.Border = Util.HighDpi.Scale(Border);
      // Each corner radius is scaled on its own and a new Corners value is built from the four
      // results.
      dst.Corners = new C1.Framework.Corners(
        Util.HighDpi.Scale(Corners.LeftTop),
        Util.HighDpi.Scale(Corners.RightTop),
        Util.HighDpi.Scale(Corners.LeftBottom),
        Util.HighDpi.Scale(Corners.RightBottom)
        );

      return true;
    }
    private BaseElementStyle Default
    {
      get { return DefaultStyle as BaseElementStyle; }
    }
    #endregion
    #region BackgroundBrushProvider
    internal void SetBackBrush(C1.Framework.BackgroundBrushProvider bbp)
    {
      // Copies into the existing provider instead of replacing it, so a null BackBrushProvider
      // here throws.
      BackBrushProvider.Copy(bbp);
    }
    #endregion
  }
}
