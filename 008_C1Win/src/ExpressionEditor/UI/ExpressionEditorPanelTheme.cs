using C1.Win.Themes;
using C1.Win.ExpressionEditor.Localization;
using System.ComponentModel;

namespace C1.Win.ExpressionEditor.UI
{
    /// <summary>
    /// Provides common look and feel attributes (such as color scheme) for ExpressionEditorPanel.
    /// </summary>
    public class ExpressionEditorPanelTheme : BaseTheme
    {
        #region members
        /// <summary>
        /// Each child style is created here before any Copy runs, so Copy always has targets to
        /// fill.
        /// </summary>
        internal ExpressionEditorPanelTheme(PanelThemeProvider provider)
            : base(provider, "ExpressionEditorPanelTheme",
            new StyledPropertyInfo[] {
                new StyledPropertyInfo("ImageButton", typeof(ImageButtonStyle)),
                new StyledPropertyInfo("ButtonPanel", typeof(ButtonPanelStyle)),
                new StyledPropertyInfo("Description", typeof(DescriptionStyle)),
                new StyledPropertyInfo("Operands", typeof(OperandsStyle))
            })
        {
          // The property names must match the StyledPropertyInfo entries above, or GetProperty
          // returns nothing for them.
          SetProperty("ImageButton", new ImageButtonStyle(provider));
          SetProperty("ButtonPanel", new ButtonPanelStyle(provider));
          SetProperty("Description", new DescriptionStyle(provider));
          SetProperty("Operands", new OperandsStyle(provider));
        }

        /// <summary>
        /// Creates a new instance of ExpressionEditorTheme class.
        /// </summary> 
        /// <param name="prototype">ExpressionEditorTheme to copy from.</param> 
        public ExpressionEditorPanelTheme(ExpressionEditorPanelTheme prototype)
          : this((PanelThemeProvider)prototype.ThemeProvider)
        {
            // The new theme uses the prototype's provider; the prototype must not be null, because
            // its provider is read before Copy.
            Copy(prototype);
        }

        /// <summary>
        /// This overload copies the values into a theme bound to a different provider.
        /// </summary>
        internal ExpressionEditorPanelTheme(ExpressionEditorPanelTheme prototype, PanelThemeProvider provider) 
            : this(provider)
        {
            Copy(prototype);
        }
        #endregion
        #region properties
        /// <summary>
        /// Gets style contains display attributes that determine the appearance of ImageButton on the screen.
        /// </summary>
        [C1Description("ExpressionEditorTheme.ImageButton", "Gets style contains display attributes that determine the appearance of ImageButton on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ImageButtonStyle ImageButton
        {
            get { return (ImageButtonStyle)GetProperty("ImageButton"); }
            set { UpdateStyle("ImageButton", value); }
        }

        /// <summary>
        /// The designer finds ShouldSerialize and Reset methods by name, so these names must stay
        /// unchanged.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeImageButton()
        {
          // A child style is serialized only when it differs from the default theme's matching
          // style.
          return !ImageButton.IsDefault;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetImageButton()
        {
          ImageButton.Reset();
        }

        /// <summary>
        /// Gets or sets style contains display attributes that determine the appearance of button panel element on the screen.
        /// </summary>
        [C1Description("ExpressionEditorTheme.ButtonPanel", "Gets or sets style contains display attributes that determine the appearance of button panel element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonPanelStyle ButtonPanel
        {
            get { return (ButtonPanelStyle)GetProperty("ButtonPanel"); }
            set { UpdateStyle("ButtonPanel", value); }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeButtonPanel()
        {
          return !ButtonPanel.IsDefault;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetButtonPanel()
        {
          ButtonPanel.Reset();
        }
        /// <summary>
        /// Gets or sets style contains display attributes that determine the appearance of description element on the screen.
        /// </summary>
        [C1Description("ExpressionEditorTheme.Description", "Gets or sets style contains display attributes that determine the appearance of description element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DescriptionStyle Description
        {
            get { return (DescriptionStyle)GetProperty("Description"); }
            set { UpdateStyle("Description", value); }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeDescription()
        {
          return !Description.IsDefault;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetDescription()
        {
          Description.Reset();
        }

        /// <summary>
        /// Gets or sets style contains display attributes that determine the appearance of operands panel element on the screen.
        /// </summary>
        [C1Description("ExpressionEditorTheme.Operands", "Gets or sets style contains display attributes that determine the appearance of operands panel element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OperandsStyle Operands
        {
            get { return (OperandsStyle)GetProperty("Operands"); }
            set { UpdateStyle("Operands", value); }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeOperands()
        {
          return !Operands.IsDefault;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetOperands()
        {
          Operands.Reset();
        }
        #endregion
        #region overrides
        /// <summary>
        /// Gets a reference to the default style.
        /// </summary>
        protected override C1.Win.Themes.BaseStyle DefaultStyle
        {
            // The default theme is its own default, so comparing it for IsDefault is against
            // itself.
            get { return base.ThemeProvider?.DefaultTheme; }
        }

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public override C1.Win.Themes.BaseStyle Clone()
        {
            var ans = new ExpressionEditorPanelTheme((PanelThemeProvider)base.ThemeProvider);
            ans.Copy(this);
            return ans;
        }
        #endregion
    }
}
