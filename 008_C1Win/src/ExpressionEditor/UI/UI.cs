/*
 * Defines the styles the expression editor uses to draw popup list items, the popup window,
 * syntax-highlighted tokens and the error bar, keeping visual values as named properties through
 * GetProperty and SetProperty. Each concrete style passes its property names and types to its base
 * constructor and sets a Root theme path built from fixed segments and, for item and token styles,
 * its Name. For designer serialization, each ShouldSerializeX compares the current value with the
 * matching style in the provider's default theme, which it finds through a DefaultStyle override.
 * When there is no such style it uses a fixed fallback instead, and ResetX writes that same value
 * back. Nested styles such as Hot and Selected belong to their parent: their setters copy values
 * into the existing instance rather than replacing it. Clone builds a new instance on the same
 * provider and copies every value onto it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.ExpressionEditor.Localization;
using C1.Win.Themes;
using C1.Framework;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>The PopupItemStyle class represents style of popup item of ExpressionEditor.</summary>
	public class PopupItemStyle : BasePopupItemStyle
	{

        /// <summary>
        /// Declares nine styled properties, two of which hold nested BasePopupItemStyle instances
        /// for the hot and selected states; BackColor, ForeColor and BorderColor get no starting
        /// value here.
        /// </summary>
        internal PopupItemStyle(EditorThemeProvider provider)
			: base(provider, "PopupItem",
            new StyledPropertyInfo("BackColor", typeof(Color)),
            new StyledPropertyInfo("ForeColor", typeof(Color)),
            new StyledPropertyInfo("BorderColor", typeof(Color)),
            new StyledPropertyInfo("Font", typeof(Font)),
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("Hot", typeof(BasePopupItemStyle)),
            new StyledPropertyInfo("Selected", typeof(BasePopupItemStyle)))
		{
            // These starting values match the fallbacks used by the ShouldSerialize and Reset
            // methods below, so a style with no default theme has nothing to serialize until one
            // of them is changed.
            Font = SystemFonts.DefaultFont;
            Padding = Thickness.Empty;
            Margins = Thickness.Empty;
            Border = Thickness.Empty;
            // The nested styles are stored with SetProperty, not through the Hot and Selected
            // setters, because those setters only copy into an instance that already exists and
            // would do nothing here. Their names become "PopupItem\Hot" and "PopupItem\Selected",
            // which BasePopupItemStyle.DefaultStyle matches to find their defaults.
            SetProperty("Hot", new BasePopupItemStyle(provider, this.Name + @"\Hot"));
            SetProperty("Selected", new BasePopupItemStyle(provider, this.Name + @"\Selected"));
		}

        [C1Description("Style.Font", "Gets or sets text font of element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        virtual public Font Font 
        {
            get { return (Font)base.GetProperty("Font"); }
            set { base.SetProperty("Font", value); } 
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeFont()
        {
            // The designer finds this method by naming convention to decide whether to write Font.
            // It compares with the default theme's popup item font, or with
            // SystemFonts.DefaultFont when there is no default style, and uses object.Equals so a
            // null Font compares without throwing.
            return !object.Equals(this.Font, this.DefaultPopupItemStyle?.Font ?? SystemFonts.DefaultFont);
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetFont()
        {
            // Writes back the same value ShouldSerializeFont compares against, so right after a
            // reset that method returns false.
            this.Font = this.DefaultPopupItemStyle?.Font ?? SystemFonts.DefaultFont;
        }

        [C1Description("Style.Padding", "Gets or sets the thickness of the padding between the element edges and its content.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        virtual public Thickness Padding
        {
            get { return (Thickness)base.GetProperty("Padding"); }
            set { base.SetProperty("Padding", value); }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializePadding()
        {
            // Example: with no theme provider, DefaultStyle is null, so the fallback
            // Thickness.Empty is used, and a freshly constructed style, whose Padding is
            // Thickness.Empty, reports nothing to serialize.
            Thickness styleC1Thickness = this.Padding;
            return !styleC1Thickness.Equals(this.DefaultPopupItemStyle?.Padding ?? Thickness.Empty);
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetPadding()
        {
            this.Padding = this.DefaultPopupItemStyle?.Padding ?? Thickness.Empty;
        }

        [C1Description("Style.Margins", "Gets or sets the thickness of the margins around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        virtual public Thickness Margins
        {
            get { return (Thickness)base.GetProperty("Margins"); }
            set { base.SetProperty("Margins", value); }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeMargins()
		{
			Thickness styleC1Thickness=this.Margins;
            return !styleC1Thickness.Equals(this.DefaultPopupItemStyle?.Margins ?? Thickness.Empty);
		}

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetMargins()
		{
			this.Margins =(this.DefaultPopupItemStyle?.Margins ?? Thickness.Empty);
		}

        [C1Description("Style.Border", "Gets or sets the thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        virtual public Thickness Border
        {
            get { return (Thickness)base.GetProperty("Border"); }
            set { base.SetProperty("Border", value); }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeBorder()
		{
			Thickness styleC1Thickness=this.Border;
            return !styleC1Thickness.Equals(this.DefaultPopupItemStyle?.Border ?? Thickness.Empty);
		}

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetBorder()
		{
			this.Border =(this.DefaultPopupItemStyle?.Border ?? Thickness.Empty);
		}

        ///<summary>
        ///Gets or sets the style to be used when item is hot.
        ///</summary>
        ///
        [C1Description("Style.Hot", "Gets or sets the style to be used when item is hot.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BasePopupItemStyle Hot
        {
            get { return (BasePopupItemStyle)GetProperty("Hot"); }
            // Assigning does not replace the nested style: UpdateStyle copies the given style's
            // values into the instance created in the constructor, so references already held to
            // Hot see the change. Assigning the instance that is already stored does nothing.
            set { UpdateStyle("Hot", value); }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeHot()
        {
            // Content serialization writes the nested style's own properties, so this only asks
            // whether that nested style differs from its defaults.
            return !this.Hot.IsDefault;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetHot()
        {
            // Resets the existing nested instance in place rather than creating a new one.
            this.Hot.Reset();
        }

        ///<summary>
        ///Gets or sets the style to be used when item is selected.
        ///</summary>
        ///
        [C1Description("Style.Selected", "Gets or sets the style to be used when item is selected.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BasePopupItemStyle Selected
        {
            get { return (BasePopupItemStyle)GetProperty("Selected"); }
            set { UpdateStyle("Selected", value); }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeSelected()
		{
			return !this.Selected.IsDefault;
		}

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetSelected()
		{
			this.Selected.Reset();
		}

        /// <summary>
        /// For an instance named "PopupItem", BasePopupItemStyle.DefaultStyle returns the theme's
        /// PopupItem, which is a PopupItemStyle. The result is null when there is no theme
        /// provider, and the ?. fallbacks above rely on that.
        /// </summary>
        private PopupItemStyle DefaultPopupItemStyle => (PopupItemStyle)this.DefaultStyle;

        public override C1.Win.Themes.BaseStyle Clone() 
        {
            // The constructor gives the copy its own Hot and Selected instances, and Copy then
            // transfers the values from this style.
            PopupItemStyle c = new PopupItemStyle((EditorThemeProvider)this.ThemeProvider);
            c.Copy(this);
            return c;
        }
    
    }

    /// <summary>The BasePopupItemStyle class represents basic style of popup item of ExpressionEditor.</summary>
    public class BasePopupItemStyle : BaseItemStyle
    {
        internal BasePopupItemStyle(EditorThemeProvider provider, string name, params StyledPropertyInfo[] props)
            : base(provider, name, props)
        {
            // Example: the hot style named "PopupItem\Hot" gets the Root
            // "C1ExpressionEditor\C1ExpressionEditorStyles\PopupItem\Hot".
            Root = @"C1ExpressionEditor\C1ExpressionEditorStyles\" + this.Name;
        }

        /// <summary>
        /// This shorter constructor serves the Hot and Selected states and Clone. It declares only
        /// the three color properties, so state styles carry no font or thickness values of their
        /// own.
        /// </summary>
        internal BasePopupItemStyle(EditorThemeProvider provider, string name)
            :this(provider, name,
            new StyledPropertyInfo("BackColor", typeof(Color)),
            new StyledPropertyInfo("ForeColor", typeof(Color)),
            new StyledPropertyInfo("BorderColor", typeof(Color)))
        { }

        protected override C1.Win.Themes.BaseStyle DefaultStyle
        {
            get
            {
                // Without a provider there is no default theme to consult, and the callers fall
                // back to fixed values.
                if (base.ThemeProvider == null)
                {
                    return null;
                }
                EditorThemeProvider editorProvider = (EditorThemeProvider)base.ThemeProvider;
                ExpressionEditorTheme exprEditorTheme = (ExpressionEditorTheme)editorProvider.DefaultTheme;
                PopupItemStyle popupItemStyle = exprEditorTheme.PopupItem;
                // Maps this style's Name to the matching style under the default theme's
                // PopupItem; a name other than the three listed throws.
                switch (this.Name)
                {
                    case "PopupItem":
                        return popupItemStyle;
                    case @"PopupItem\Hot":
                        return popupItemStyle.Hot;
                    case @"PopupItem\Selected":
                        return popupItemStyle.Selected;
                    default:
                        throw new Exception("Unknown operand style name!");
                }
            }
        }

        public override C1.Win.Themes.BaseStyle Clone() 
        {
            // Passing Name keeps the lookup in DefaultStyle working for the clone, which is built
            // with the three-color constructor.
            BasePopupItemStyle c = new BasePopupItemStyle((EditorThemeProvider)this.ThemeProvider, this.Name);
            c.Copy(this);
            return c;
		}
	}
	
	/// <summary>The PopupStyle class represents style of popup window in ExpressionEditor.</summary>
	public class PopupStyle : BasePropStyle
	{

        internal PopupStyle(EditorThemeProvider provider)
			: base(provider, "PopupStyle",
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("BackColor", typeof(Color)),
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("BorderColor", typeof(Color)))
		{
			// Root path for the popup window style; unlike the popup item styles, it does not
			// include Name.
			Root="C1ExpressionEditor"+@"\"+"C1ExpressionEditorStyles"+@"\"+"Popup";
		}


        protected override C1.Win.Themes.BaseStyle DefaultStyle
        {
            // Defaults come from the Popup style of the provider's default theme.
            get { return ((ExpressionEditorTheme)base.ThemeProvider?.DefaultTheme).Popup; }
        }

        public override C1.Win.Themes.BaseStyle Clone() 
        {
            PopupStyle c = new PopupStyle((EditorThemeProvider)this.ThemeProvider);
            c.Copy(this);
            return c;
		}


    #region Public Properties

        /// <summary>
        /// For the popup window, Margins is hidden from the property grid and from designer
        /// serialization; get and set pass straight through to the base property.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Thickness Margins
        {
            get { return base.Margins; }
            set { base.Margins = value; }
        }

    #endregion Public Properties
    }


	/// <summary>The SyntaxTextStyle class represents style of syntax highlighted words in ExpressionEditor.</summary>
	public class SyntaxTextStyle : BaseStyle
	{

        /// <summary>
        /// The name selects the token kind, and DefaultStyle accepts Operator, Function, Constant,
        /// Integer, String and Field.
        /// </summary>
        internal SyntaxTextStyle(EditorThemeProvider provider, string name)
			: base(provider, name,
            new StyledPropertyInfo("ForeColor", typeof(Color)),
            new StyledPropertyInfo("BackColor", typeof(Color)))
		{
			// Example: a style named "String" gets the Root
			// "C1ExpressionEditor\C1ExpressionEditorStyles\SyntaxStyles\String".
			Root = "C1ExpressionEditor" + @"\" + "C1ExpressionEditorStyles" + @"\" + "SyntaxStyles" + @"\" + this.Name;
			// Black text and an empty background are also the fallbacks in
			// ShouldSerializeForeColor and ShouldSerializeBackColor, so a style without a default
			// theme starts out with nothing to serialize.
			ForeColor = Color.Black;
            BackColor = Color.Empty;
		}

		///<summary>
		///Gets or sets the System.Drawing.Color used to paint the text.
		///</summary>
		///
		[C1Description("Style.ForeColor", "Gets or sets the System.Drawing.Color used to paint the text.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color ForeColor
		{
			get { return (Color)GetProperty("ForeColor"); }
			set { SetProperty("ForeColor", value); }
		}

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeForeColor()
		{
			Color foreColor=this.ForeColor;
			return !foreColor.Equals(this.DefaultSyntaxTextStyle?.ForeColor ?? Color.Black);
		}

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetForeColor()
		{
			this.ForeColor=this.DefaultSyntaxTextStyle?.ForeColor ?? Color.Black;
		}

        /// <summary>Gets empty SyntaxTextStyle object.</summary>
        [C1Description("SyntaxTextStyle.Empty", "Gets empty SyntaxTextStyle object.")]
        public static SyntaxTextStyle Empty { get; } = new SyntaxTextStyle(null, "Empty") { ForeColor = Color.Empty, BackColor = Color.Empty };

        [C1Description("Style.BackColor", "Gets or sets the System.Drawing.Color used to paint the background.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BackColor
        {
            get
            {
                // When a brush provider is set, it takes precedence over the stored color, and the
                // getter reports the brush's color instead.
                if (BackBrushProvider != null)
                {
                    return BackBrushProvider.BackColor;
                }
                return (Color)GetProperty("BackColor");
            }
            set
            {
                // The provider is cleared first so that the getter returns the color just stored;
                // otherwise an earlier brush would keep hiding it.
                this.BackBrushProvider = null;
                SetProperty("BackColor", value);
            }
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeBackColor()
        {
            Color backColor = this.BackColor;
            // Because BackColor reads through BackBrushProvider, a brush-derived color that
            // differs from the default also counts as something to serialize.
            return !backColor.Equals(this.DefaultSyntaxTextStyle?.BackColor ?? Color.Empty);
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetBackColor()
        {
            this.BackColor = this.DefaultSyntaxTextStyle?.BackColor ?? Color.Empty;
        }

        protected override C1.Win.Themes.BaseStyle DefaultStyle
        {
            get
            {
                // A style built with a null provider, such as Empty, stops here, so its name never
                // reaches the switch below.
                if (base.ThemeProvider == null)
                {
                    return null;
                }
                EditorThemeProvider editorProvider = (EditorThemeProvider)base.ThemeProvider;
                ExpressionEditorTheme exprEditorTheme = (ExpressionEditorTheme)editorProvider.DefaultTheme;
                SyntaxStyles syntaxStyles = exprEditorTheme.SyntaxStyles;
                // Names outside the six token kinds throw.
                switch (this.Name)
                {
                    case "Operator":
                        return syntaxStyles.Operator;
                    case "Function":
                        return syntaxStyles.Function;
                    case "Constant":
                        return syntaxStyles.Constant;
                    case "Integer":
                        return syntaxStyles.Integer;
                    case "String":
                        return syntaxStyles.String;
                    case "Field":
                        return syntaxStyles.Field;
                    default:
                        throw new Exception("Unknown operand style name!");
                }
            }
        }

        public override C1.Win.Themes.BaseStyle Clone() 
        {
            // Name is passed through so the clone resolves the same default token style.
            SyntaxTextStyle c = new SyntaxTextStyle((EditorThemeProvider)this.ThemeProvider, this.Name);
            c.Copy(this);
            return c;
		}

        public override bool ApplyToStyle(C1.Framework.Style dst)
        {
            // The base runs first, so the ForeColor and BackColor written afterwards win over
            // anything it sets for them; BackColor goes through the getter and so reflects any
            // brush provider.
            base.ApplyToStyle(dst);
            dst.ForeColor = this.ForeColor;
            dst.BackColor = this.BackColor;
            return true; 
        }

        private SyntaxTextStyle DefaultSyntaxTextStyle => this.DefaultStyle as SyntaxTextStyle;
    }
	
	/// <summary>The BaseStyle class is a base of all styles used within C1ExpressionEditor control.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class BaseStyle : C1.Win.Themes.BaseC1FrameworkStyle
	{
		internal BaseStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props)
			: base(provider, name, props)
		{
		}

		internal void UpdateStyle(string name, C1.Win.Themes.BaseStyle style)
		{
            // Copies the incoming style's values into the style already stored under name instead
            // of swapping the reference. Nothing happens when no style is stored there, or when
            // the same instance is passed, since that would only copy onto itself.
            C1.Win.Themes.BaseStyle thisValue = this.GetProperty(name) as C1.Win.Themes.BaseStyle;
			if (thisValue != null && thisValue != style)
			{
				thisValue.Copy(style);
			}
		}

        /// <summary>
        /// Reduces a theme brush to one representative color: a solid brush gives its color, a
        /// two-color linear brush its start color, a two-color radial brush its center color, and
        /// either multi-color brush its first interpolation color. Any other brush, or null (the is
        /// checks fail on null), yields SystemColors.Control.
        /// </summary>
        internal static Color GetBackColor(C1.Win.Themes.Shared.ThemeBrushBase tbr)
        {
            if (tbr is C1.Win.Themes.Shared.ThemeSolidBrush)
            {
                C1.Win.Themes.Shared.ThemeSolidBrush tsb = (C1.Win.Themes.Shared.ThemeSolidBrush)tbr;
                return tsb.Color;
            }
            else if (tbr is C1.Win.Themes.Shared.ThemeTwoColorLinearBrush)
            {
                C1.Win.Themes.Shared.ThemeTwoColorLinearBrush tcgb = (C1.Win.Themes.Shared.ThemeTwoColorLinearBrush)tbr;
                return tcgb.StartColor;
            }
            else if (tbr is C1.Win.Themes.Shared.ThemeTwoColorRadialBrush)
            {
                C1.Win.Themes.Shared.ThemeTwoColorRadialBrush tbrush = (C1.Win.Themes.Shared.ThemeTwoColorRadialBrush)tbr;
                return tbrush.CenterColor;
            }
            else if (tbr is C1.Win.Themes.Shared.ThemeMultiColorLinearBrush)
            {
                C1.Win.Themes.Shared.ThemeMultiColorLinearBrush tbrush = (C1.Win.Themes.Shared.ThemeMultiColorLinearBrush)tbr;
                return tbrush.InterpolationColors.Colors[0];
            }
            else if (tbr is C1.Win.Themes.Shared.ThemeMultiColorRadialBrush)
            {
                C1.Win.Themes.Shared.ThemeMultiColorRadialBrush tbrush = (C1.Win.Themes.Shared.ThemeMultiColorRadialBrush)tbr;
                return tbrush.InterpolationColors.Colors[0];
            }
            return SystemColors.Control;
        }

		/// <summary>
		/// Gets a framework style with this style applied.
		/// </summary>
		internal C1.Framework.Style GetStyle()
		{
			// Each call returns a new framework style filled by ApplyToStyle.
			var style = new C1.Framework.Style();
			ApplyToStyle(style);
			return style;
		}
	}

	/// <summary>The BaseTextStyle class is a base of all text-style styles used within C1ExpressionEditor control.</summary>
    public abstract class BaseTextStyle : BasePropStyle
	{
		internal BaseTextStyle(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props)
			: base(provider, name, props)
		{
			// These starting values match the fallbacks in ShouldSerializeFont and
			// ShouldSerializeForeColor; derived classes pass Font and ForeColor in props, as
			// ErrorBarStyle does.
			Font = SystemFonts.DefaultFont;
			ForeColor = Color.Black;
		}

        [C1Description("Style.Font", "Gets or sets text font of element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        virtual public Font Font 
        {
            get { return (Font)base.GetProperty("Font"); }
            set { base.SetProperty("Font", value); } 
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeFont()
        {
            return !object.Equals(this.Font, this.DefaultBaseTextStyle?.Font ?? SystemFonts.DefaultFont);
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetFont()
        {
            this.Font = this.DefaultBaseTextStyle?.Font ?? SystemFonts.DefaultFont;
        }

		/// <summary>
		/// Gets or sets the System.Drawing.Color used to paint the text.
		/// </summary>
        [C1Description("Style.ForeColor", "Gets or sets the System.Drawing.Color used to paint the text.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        virtual public Color ForeColor
		{
			get { return (Color)base.GetProperty("ForeColor"); }
			set { base.SetProperty("ForeColor", value); }
		}

        [System.Reflection.Obfuscation(Exclude = true)]
        internal bool ShouldSerializeForeColor()
		{
			Color foreColor=this.ForeColor;
			return !foreColor.Equals(this.DefaultBaseTextStyle?.ForeColor ?? Color.Black);
		}

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void ResetForeColor()
		{
			this.ForeColor =this.DefaultBaseTextStyle?.ForeColor ?? Color.Black;
		}

        public override bool ApplyToStyle(C1.Framework.Style dst)
        {
            // Base values are applied first, then Font and ForeColor overwrite them.
            base.ApplyToStyle(dst);
            dst.Font=this.Font;
            dst.ForeColor = this.ForeColor;
            return true; 
        }

        /// <summary>
        /// Uses as, so a default style of another type yields null and the fixed fallbacks apply
        /// instead of a cast exception.
        /// </summary>
        private BaseTextStyle DefaultBaseTextStyle => this.DefaultStyle as BaseTextStyle;
	}

	/// <summary>The BaseTheme class is a base of all composite styles used in themes for C1ExpressionEditor control.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class BaseTheme : C1.Win.Themes.BaseStyle
	{
		internal BaseTheme(BaseThemeProvider provider, string name, params StyledPropertyInfo[] props)
			: base(provider, name, props)
		{
		}

		public new void Reset()
		{
			// Forwards to the inherited Reset; the new modifier gives BaseTheme its own public
			// Reset in place of the inherited member.
			base.Reset();
		}

		#region Internal auxilliary methods/properties

		/// <summary>
		/// Follows the same copy-into-existing rule as BaseStyle.UpdateStyle, applied to the nested
		/// styles a theme holds.
		/// </summary>
		internal void UpdateStyle(string name, C1.Win.Themes.BaseStyle style)
		{
			C1.Win.Themes.BaseStyle thisValue = this.GetProperty(name) as C1.Win.Themes.BaseStyle;
			if (thisValue != null && thisValue != style)
			{
				thisValue.Copy(style);
			}
		}

		internal BaseThemeProvider GetThemeProvider()
		{
			// Exposes the inherited ThemeProvider to internal callers.
			return base.ThemeProvider;
		}

		#endregion

		#region Obsolete members

		/// <summary>
		/// This property is obsolete. Do not use it.
		/// </summary> 
		[Obsolete("This property is obsolete. Do not use it.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected string ComponentType
		{
			get { return "C1ExpressionEditor"; }
		}

		/// <summary>
		/// This property is obsolete. Do not use it.
		/// </summary> 
		[Obsolete("This property is obsolete. Do not use it.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected virtual void SubscribeOnStyleChanged(C1.Framework.Style item)
		{
		}

		/// <summary>
		/// This property is obsolete. Do not use it.
		/// </summary> 
		[Obsolete("This property is obsolete. Do not use it.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected virtual void UnsubscribeOnStyleChanged(C1.Framework.Style item)
		{
		}

		/// <summary>
		/// This property is obsolete. Do not use it. Use 'GetProperty' method instead.
		/// </summary> 
		[Obsolete("Use 'GetProperty' method instead.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected C1.Framework.Style GetStyle(string name)
		{
			// BaseStyle here is this namespace's class, so a stored BaseStyle is turned into a new
			// framework style through its GetStyle. Any other value is returned if it is already a
			// framework style, and null otherwise.
			object value = GetProperty(name);
			BaseStyle baseValue = value as BaseStyle;
			if (baseValue != null)
			{
				return baseValue.GetStyle();
			}
			return value as C1.Framework.Style;
		}

		/// <summary>
		/// This method is obsolete. Do not use it. Use 'SetProperty' method instead.
		/// </summary>
		[Obsolete("Use 'SetProperty' method instead.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected void SetStyle(C1.Framework.Style value, string name)
		{
			// A property that holds a BaseStyle is left untouched, so a nested style object cannot
			// be overwritten by a plain framework style; in that case the call does nothing.
			if (GetProperty(name) is BaseStyle)
			{
				return;
			}
			SetProperty(name, value);
		}

		#endregion
	}

	/// <summary>The ErrorBarStyle class represents style of error bar in ExpressionEditor.</summary>
	public class ErrorBarStyle : BaseTextStyle
	{

        /// <summary>
        /// Declares the seven properties it uses, including Font and ForeColor, which the
        /// BaseTextStyle constructor sets.
        /// </summary>
        internal ErrorBarStyle(EditorThemeProvider provider)
			: base(provider, "EditorStyle",
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("BackColor", typeof(Color)),
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("BorderColor", typeof(Color)),
            new StyledPropertyInfo("Font", typeof(Font)),
            new StyledPropertyInfo("ForeColor", typeof(Color)))
		{
			// Root ends with ErrorBar whatever name is passed to the base constructor.
			Root="C1ExpressionEditor"+@"\"+"C1ExpressionEditorStyles"+@"\"+"ErrorBar";
		}

        protected override C1.Win.Themes.BaseStyle DefaultStyle
        {
            // Defaults come from the ErrorBar style of the provider's default theme.
            get { return ((ExpressionEditorTheme)base.ThemeProvider?.DefaultTheme).ErrorBar; }
        }

        public override C1.Win.Themes.BaseStyle Clone() 
        {
            // Copy then transfers every value onto the new instance built on the same provider.
            ErrorBarStyle c = new ErrorBarStyle((EditorThemeProvider)this.ThemeProvider);
            c.Copy(this);
            return c;
		}
	}
}
