using System.ComponentModel;
using C1.Win.RulesManager.Localization;
using C1.Win.Themes;

namespace C1.Win.RulesManager.Styles
{
  /// <summary>
  /// Class containing attributes that determine how to display control elements.
  /// </summary>
  public class RulesManagerStyles : BaseC1FrameworkStyle
  {
    #region Constructors
    /// <summary>
    /// The root style; each section reads its defaults from the matching member of the theme's
    /// DefaultTheme, so the section names here must match those lookups.
    /// </summary>
    internal RulesManagerStyles(RulesThemeProvider provider)
      : base(provider, "RulesManagerStyles", new StyledPropertyInfo("Common", typeof(CommonStyle)),
          new StyledPropertyInfo("TextBoxes", typeof(TextBoxStyle)),
          new StyledPropertyInfo("Buttons", typeof(ButtonsStyle)),
          new StyledPropertyInfo("Rules", typeof(RuleItemStyle)), 
          new StyledPropertyInfo("Strings", typeof(StringsStyle)), 
          new StyledPropertyInfo("DropDowns", typeof(DropDownsStyle)))
    {
      // Root is the path prefix for theme lookups, and the child sections build their roots
      // beneath it.
      Root = "C1RulesManager\\C1RulesManagerStyles";

      Common = new CommonStyle(provider);
      TextBoxes = new TextBoxStyle(provider);
      Buttons = new ButtonsStyle(provider);
      Rules = new RuleItemStyle(provider);
      Strings = new StringsStyle(provider);
      // Sections are created eagerly so that no property getter ever returns null after
      // construction.
      DropDowns = new DropDownsStyle(provider);
    }
    #endregion

    #region Common
    /// <summary>
    /// Gets or sets CommonStyle containing display attributes that determine
    /// the general appearance of the control on the screen.
    /// </summary>
    [C1Description("Style.Common", "The CommonStyle containing display attributes that determine the general appearance of the control on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CommonStyle Common
    {
      get { return (CommonStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeCommon()
    {
      // The designer writes only sections that differ from the theme default.
      return !Common.IsDefault;
    }
    internal void ResetCommon()
    {
      Common.Reset();
    }
    #endregion

    #region TextBoxes
    /// <summary>
    /// Gets TextBoxStyle containing display attributes that determine 
    /// the general appearance of the TextBox elements on the screen.
    /// </summary>
    [C1Description("Style.TextBoxes", "Gets TextBoxStyle containing display attributes that determine the general appearance of the TextBox elements on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TextBoxStyle TextBoxes
    {
      get { return (TextBoxStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeTextBoxes()
    {
      return !TextBoxes.IsDefault;
    }
    internal void ResetTextBoxes()
    {
      TextBoxes.Reset();
    }
    #endregion

    #region Buttons
    /// <summary>
    /// Gets ButtonStyle containing display attributes that determine
    /// the general appearance of all individual buttons on the screen.
    /// </summary>
    [C1Description("Style.Buttons", "Gets ButtonsStyle containing display attributes that determine the general appearance of all individual buttons on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ButtonsStyle Buttons
    {
      get { return (ButtonsStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeButtons()
    {
      return !Buttons.IsDefault;
    }
    internal void ResetButtons()
    {
      Buttons.Reset();
    }
    #endregion

    #region Rules
    /// <summary>
    /// Gets RuleItemStyle containing display attributes that determine
    /// the general appearance of the rule item elements on the screen.
    /// </summary>
    [C1Description("Style.Rules", "Gets RuleItemStyle containing display attributes that determine the general appearance of the rule item elements on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public RuleItemStyle Rules
    {
      get { return (RuleItemStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeRules()
    {
      return !Rules.IsDefault;
    }
    internal void ResetRules()
    {
      Rules.Reset();
    }
    #endregion

    #region Strings
    /// <summary>
    /// Gets StringsStyle containing display attributes that determine
    /// the general appearance of the all text elements on the screen.
    /// </summary>
    [C1Description("Style.Strings", "Gets StringsStyle containing display attributes that determine the general appearance of the all text elements on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public StringsStyle Strings
    {
      get { return (StringsStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeStrings()
    {
      return !Strings.IsDefault;
    }
    internal void ResetStrings()
    {
      Strings.Reset();
    }
    #endregion

    #region DropDowns
    /// <summary>
    /// Gets DropDownsStyle containing display attributes that determine
    /// the general appearance of the drop down forms on the screen.
    /// </summary>
    [C1Description("Style.DropDowns", "Gets DropDownsStyle containing display attributes that determine the general appearance of the drop down forms on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public DropDownsStyle DropDowns
    {
      get { return (DropDownsStyle)GetProperty(); }
      set { SetProperty(value); }
    }
    internal bool ShouldSerializeDropDowns()
    {
      return !DropDowns.IsDefault;
    }
    internal void ResetDropDowns()
    {
      DropDowns.Reset();
    }
    #endregion

    #region Misc
    protected override BaseStyle DefaultStyle
    {
      // The theme itself is the default for the whole tree; it is null when there is no provider.
      get { return ThemeProvider?.DefaultTheme; }
    }

    public override BaseStyle Clone()
    {
      // The cast requires ThemeProvider to be a RulesThemeProvider, since the constructor accepts
      // only that type.
      var clone = new RulesManagerStyles((RulesThemeProvider)ThemeProvider);
      clone.Copy(this);
      return clone;
    }
    #endregion
  }
}
