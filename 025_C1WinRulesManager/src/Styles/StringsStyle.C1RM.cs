using System.ComponentModel;
using C1.Win.RulesManager.Localization;
using C1.Win.Themes;

namespace C1.Win.RulesManager.Styles
{
  /// <summary>
  /// Groups the three text roles (header, titles, labels); each resolves its default from the
  /// matching member of the theme's Strings.
  /// </summary>
  public class StringsStyle : BaseC1FrameworkStyle
  {
    #region Constructors
    internal StringsStyle(BaseThemeProvider provider)
      : base(provider, "StringsStyle", new StyledPropertyInfo("Header", typeof(TextStyle)),
          new StyledPropertyInfo("Titles", typeof(TextStyle)),
          new StyledPropertyInfo("Labels", typeof(TextStyle)))
    {
      Root = "C1RulesManager\\C1RulesManagerStyles\\Strings";

      // The lambdas defer the DefaultStyle lookup until a default is actually needed, since the
      // theme may not be resolvable while this is being constructed.
      Header = new TextStyle(provider, "Header" + Name, Root + "\\Header", () => ((StringsStyle)DefaultStyle).Header);
      Titles = new TextStyle(provider, "Titles" + Name, Root + "\\Titles", () => ((StringsStyle)DefaultStyle).Titles);
      Labels = new TextStyle(provider, "Labels" + Name, Root + "\\Labels", () => ((StringsStyle)DefaultStyle).Labels);
    }
    #endregion

    #region Header
    /// <summary>
    /// Gets or sets TextElementStyle containing display attributes that determine
    /// the general appearance of the control header on the screen.
    /// </summary>
    [C1Description("Style.Header", "The TextStyle containing display attributes that determine the general appearance of the control header on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TextStyle Header
    {
      get { return (TextStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeHeader()
    {
      // A sub-style is written by the designer only when at least one of its values differs from
      // the theme.
      return !Header.IsDefault;
    }
    internal void ResetHeader()
    {
      // Reset restores the existing sub-style in place rather than replacing the instance, so
      // outside references to Header stay valid.
      Header.Reset();
    }
    #endregion

    #region Titles
    /// <summary>
    /// Gets or sets TextElementStyle containing display attributes that determine
    /// the general appearance of the titles on the screen.
    /// </summary>
    [C1Description("Style.Titles", "The TextStyle containing display attributes that determine the general appearance of the titles on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TextStyle Titles
    {
      get { return (TextStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeTitles()
    {
      return !Titles.IsDefault;
    }
    internal void ResetTitles()
    {
      Titles.Reset();
    }
    #endregion

    #region Labels
    /// <summary>
    /// Gets or sets TextElementStyle containing display attributes that determine
    /// the general appearance of the label elements on the screen.
    /// </summary>
    [C1Description("Style.Titles", "The TextStyle containing display attributes that determine the general appearance of the label elements on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TextStyle Labels
    {
      get { return (TextStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeLabels()
    {
      return !Labels.IsDefault;
    }
    internal void ResetLabels()
    {
      Labels.Reset();
    }
    #endregion

    #region Misc
    protected override BaseStyle DefaultStyle
    {
      // The cast assumes the provider's DefaultTheme is a RulesManagerStyles; with no provider,
      // the null passes through.
      get { return ((RulesManagerStyles)ThemeProvider?.DefaultTheme).Strings; }
    }

    public override BaseStyle Clone()
    {
      // A fresh instance is built from the provider, then values are copied over, so the clone
      // shares no sub-style objects.
      var clone = new StringsStyle(ThemeProvider);
      clone.Copy(this);
      return clone;
    }
    #endregion
  }
}
