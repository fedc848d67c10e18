using System;
using C1.Win.Themes;
using C1.Win.Input.Localization;
using System.ComponentModel;
using C1.Framework;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Theme style for a check box: border, text styles for normal and disabled text, and glyph
    /// styles for five visual states, all taking defaults from the style the getter returns.
    /// </summary>
    public class CheckBoxStyle : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Source of the default style used for reset and persistence checks; it is read again on
        /// every access.
        /// </summary>
        private Func<BaseStyle> _styleGetter;

        internal CheckBoxStyle(BaseThemeProvider provider, string name, string root, Func<BaseStyle> styleGetter)
            : base(provider, name,
                new StyledPropertyInfo("Border", typeof(Thickness)),
                new StyledPropertyInfo("Text", typeof(StateElementStyle)),
                new StyledPropertyInfo("TextDisabled", typeof(StateElementStyle)),
                new StyledPropertyInfo("Glyph", typeof(StateGlyphStyle)),
                new StyledPropertyInfo("GlyphHot", typeof(StateGlyphStyle)),
                new StyledPropertyInfo("GlyphPressed", typeof(StateGlyphStyle)),
                new StyledPropertyInfo("GlyphHotPressed", typeof(StateGlyphStyle)),
                new StyledPropertyInfo("GlyphDisabled", typeof(StateGlyphStyle)))
        {
            // Assigned first because the nested styles' default lambdas go through DefaultStyle,
            // which calls this getter.
            _styleGetter = styleGetter;

            // Root must be set before the nested paths below are built from this.Root.
            Root = root;
            Border = Thickness.Empty;
            // Nested paths follow the pattern "root\Name", and each default comes from the
            // same-named member of DefaultStyle, which must be a CheckBoxStyle.
            Text = new StateElementStyle(provider, "Text", this.Root + "\\Text", () => ((CheckBoxStyle)DefaultStyle).Text);
            TextDisabled = new StateElementStyle(provider, "TextDisabled", this.Root + "\\TextDisabled", () => ((CheckBoxStyle)DefaultStyle).TextDisabled);
            // Glyph states use StateGlyphStyle rather than StateElementStyle; the type registered
            // in the property list must match the cast in each accessor.
            Glyph = new StateGlyphStyle(provider, "Glyph", this.Root + "\\Glyph", () => ((CheckBoxStyle)DefaultStyle).Glyph);
            GlyphHot = new StateGlyphStyle(provider, "GlyphHot", this.Root + "\\GlyphHot", () => ((CheckBoxStyle)DefaultStyle).GlyphHot);
            GlyphPressed = new StateGlyphStyle(provider, "GlyphPressed", this.Root + "\\GlyphPressed", () => ((CheckBoxStyle)DefaultStyle).GlyphPressed);
            GlyphHotPressed = new StateGlyphStyle(provider, "GlyphHotPressed", this.Root + "\\GlyphHotPressed", () => ((CheckBoxStyle)DefaultStyle).GlyphHotPressed);
            GlyphDisabled = new StateGlyphStyle(provider, "GlyphDisabled", this.Root + "\\GlyphDisabled", () => ((CheckBoxStyle)DefaultStyle).GlyphDisabled);
        }
        #region Properties

        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Thickness Border
        {
            get { return (Thickness)GetProperty("Border"); }
            set { SetProperty(value, "Border"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeBorder()
        {
            // Persisted only when it differs from the default style's border.
            return !Equals(Border, ((CheckBoxStyle)DefaultStyle).Border);
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetBorder()
        {
            // Copies the current default value; it does not link to it.
            Border = ((CheckBoxStyle)DefaultStyle).Border;
        }

        [C1Description("CheckBoxStyle.Text", "The style containing display attributes that determine the general appearance of the text in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Text
        {
            get { return (StateElementStyle)GetProperty("Text"); }
            set { SetProperty(value, "Text"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeText()
        {
            // Text persists as a whole when any of its nested values differ from its default.
            return !Text.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetText()
        {
            // Resets the existing instance rather than replacing it.
            Text.Reset();
        }
        
        [C1Description("CheckBoxStyle.TextDisabled", "The style containing display attributes that determine the general appearance of the disabled text on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle TextDisabled
        {
            get { return (StateElementStyle)GetProperty("TextDisabled"); }
            set { SetProperty(value, "TextDisabled"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeTextDisabled()
        {
            return !TextDisabled.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetTextDisabled()
        {
            TextDisabled.Reset();
        }
        
        [C1Description("CheckBoxStyle.Glyph", "The style containing display attributes that determine the general appearance of the glyph in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateGlyphStyle Glyph
        {
            get { return (StateGlyphStyle)GetProperty("Glyph"); }
            set { SetProperty(value, "Glyph"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeGlyph()
        {
            // Each glyph state is checked independently, so only changed states are written by the
            // designer.
            return !Glyph.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetGlyph()
        {
            Glyph.Reset();
        }
        
        [C1Description("CheckBoxStyle.GlyphHot", "The style containing display attributes that determine the general appearance of glyph on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateGlyphStyle GlyphHot
        {
            get { return (StateGlyphStyle)GetProperty("GlyphHot"); }
            set { SetProperty(value, "GlyphHot"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeGlyphHot()
        {
            return !GlyphHot.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetGlyphHot()
        {
            GlyphHot.Reset();
        }
        
        [C1Description("CheckBoxStyle.GlyphPressed", "The style containing display attributes that determine the general appearance of the pressed glyph on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateGlyphStyle GlyphPressed
        {
            get { return (StateGlyphStyle)GetProperty("GlyphPressed"); }
            set { SetProperty(value, "GlyphPressed"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeGlyphPressed()
        {
            return !GlyphPressed.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetGlyphPressed()
        {
            GlyphPressed.Reset();
        }
        
        [C1Description("CheckBoxStyle.GlyphHotPressed", "The style containing display attributes that determine the general appearance of the pressed glyph on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateGlyphStyle GlyphHotPressed
        {
            get { return (StateGlyphStyle)GetProperty("GlyphHotPressed"); }
            set { SetProperty(value, "GlyphHotPressed"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeGlyphHotPressed()
        {
            return !GlyphHotPressed.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetGlyphHotPressed()
        {
            GlyphHotPressed.Reset();
        }
        
        [C1Description("CheckBoxStyle.GlyphDisabled", "The style containing display attributes that determine the general appearance of the disabled glyph on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateGlyphStyle GlyphDisabled
        {
            get { return (StateGlyphStyle)GetProperty("GlyphDisabled"); }
            set { SetProperty(value, "GlyphDisabled"); }
        }

        /// <summary>
        /// Called by the Visual Studio designer to determine if the property should be persisted.
        /// </summary>
        /// <returns>True if should persist, false otherwise</returns>
        protected bool ShouldSerializeGlyphDisabled()
        {
            return !GlyphDisabled.IsDefault;
        }

        /// <summary>
        /// Resets the property to the default value.  This method is called by the Visual Studio designer.
        /// </summary>
        protected void ResetGlyphDisabled()
        {
            GlyphDisabled.Reset();
        }
        #endregion Properties


        /// <summary>
        /// Resolved through the getter on every access, so reset and persistence checks follow
        /// whatever it currently returns.
        /// </summary>
        protected override BaseStyle DefaultStyle
        {
            get
            {
                return _styleGetter();
            }
        }


        public override BaseStyle Clone()
        {
            // Same provider, name, root and getter give the copy matching nested paths and
            // defaults before the values are copied in.
            CheckBoxStyle s = new CheckBoxStyle(ThemeProvider, Name, Root, _styleGetter);
            s.Copy(this);
            return s;
        }
    }
}
