/*
 * Builds the rules manager's built-in theme, mostly from Windows system colors. It also defines
 * two style classes whose values are stored and read by string name through the styling base
 * classes. RulesThemeProvider.CreateEmptyTheme fills a RulesManagerStyles tree covering common
 * layout, rule items, buttons, text boxes, strings and drop-downs, then hands the tree to the base
 * class as EmptyTheme. CommonStyle and RuleItemStyle find their defaults by casting the provider's
 * DefaultTheme to RulesManagerStyles and taking its Common or Rules branch. Those defaults drive
 * the designer's ShouldSerialize and Reset methods and back the per-state child styles of rule
 * items.
 */
using System;
using System.Drawing;
using C1.Win.RulesManager.Localization;
using C1.Win.Themes;
using C1.Framework;
using C1.Win.RulesManager;
using C1.Win.RulesManager.Util;

namespace C1.Win.RulesManager.Styles
{
    /// <summary>
    /// Theme provider for the rules manager control. It fills the theme in CreateEmptyTheme and
    /// implements IThemeProvider explicitly by passing through the CurrentTheme and DefaultTheme it
    /// inherits from BaseThemeProvider.
    /// </summary>
    internal class RulesThemeProvider : BaseThemeProvider, IThemeProvider
    {
        #region style construction
        /// <summary>
        /// Fills every branch of a new RulesManagerStyles tree in one pass and stores it as the
        /// empty theme. Each color is a SystemColors value except the invalid text box border, so
        /// most of the theme follows the user's Windows color settings rather than fixed colors.
        /// </summary>
        protected override void CreateEmptyTheme()
        {
            // The tree is created with this provider, so its child styles resolve their defaults
            // through this provider's DefaultTheme.
            RulesManagerStyles style = new RulesManagerStyles(this);
            // Stays unassigned until the end of the block, where the finished tree is stored in it
            // as a BaseStyle so it can be passed to EmptyTheme.
            BaseStyle style2;

            {
                var style3 = style.Common;
                // These spacings replace the zero values that the CommonStyle constructor sets.
                // Padding, Border and Margins are Thickness properties that take plain ints here
                // and below, so Thickness must convert implicitly from int.
                style3.ChildSpacingHorz = 4;
                style3.ChildSpacingVert = 4;
                style3.Padding = 4;
                style3.BorderColor = SystemColors.WindowFrame;
                style3.Line = 1;
                style3.LineColor = SystemColors.WindowFrame;

                // Rule items get a one-unit border. The Default state sets no BackColor, while
                // Hot, Pressed and HotPressed all use ControlLight, so a pressed rule is drawn the
                // same as a hovered one.
                var style4 = style.Rules;
                style4.Border = 1;
                style4.Padding = 4;


                var style5 = style4.Default;
                style5.ForeColor = SystemColors.ControlText;
                style5.BorderColor = SystemColors.ControlDark;

                var style6 = style4.Hot;
                style6.ForeColor = SystemColors.ControlText;
                style6.BackColor = SystemColors.ControlLight;
                style6.BorderColor = SystemColors.ControlDark;

                var style7 = style4.Pressed;
                style7.ForeColor = SystemColors.ControlText;
                style7.BackColor = SystemColors.ControlLight;
                style7.BorderColor = SystemColors.ControlDark;

                var style8 = style4.HotPressed;
                style8.ForeColor = SystemColors.ControlText;
                style8.BackColor = SystemColors.ControlLight;
                style8.BorderColor = SystemColors.ControlDark;

                // The rule glyph is dimmed to ControlDark at rest and switches to ControlText in
                // every hot or pressed state. Its border color is ControlLight in those states.
                style4.Glyph.Default.ForeColor = SystemColors.ControlDark;

                var style9 = style4.Glyph.Hot;
                style9.ForeColor = SystemColors.ControlText;
                style9.BorderColor = SystemColors.ControlLight;

                var style10 = style4.Glyph.Pressed;
                style10.ForeColor = SystemColors.ControlText;
                style10.BorderColor = SystemColors.ControlLight;

                var style11 = style4.Glyph.HotPressed;
                style11.ForeColor = SystemColors.ControlText;
                style11.BorderColor = SystemColors.ControlLight;

                // The add-rule button is given padding but no border thickness. In each active
                // state its BorderColor matches its BackColor, so any border drawn blends into the
                // fill.
                var style12 = style.Buttons;
                var style13 = style12.AddRuleButton;
                style13.Padding = 4;
                style13.Default.ForeColor = SystemColors.ControlText;
                style13.Hot.ForeColor = SystemColors.ControlText;
                style13.Hot.BackColor = SystemColors.ControlLight;
                style13.Hot.BorderColor = SystemColors.ControlLight;
                style13.Pressed.ForeColor = SystemColors.ControlText;
                style13.Pressed.BackColor = SystemColors.ControlLight;
                style13.Pressed.BorderColor = SystemColors.ControlLight;
                style13.HotPressed.ForeColor = SystemColors.ControlText;
                style13.HotPressed.BackColor = SystemColors.ControlLight;
                style13.HotPressed.BorderColor = SystemColors.ControlLight;

                // The accept button has a Highlight border even at rest, which sets it apart from
                // the cancel button. Its background moves from ControlLight to
                // GradientInactiveCaption on hover and to GradientActiveCaption when pressed. Its
                // border switches to HotTrack in the pressed states.
                var style14 = style12.AcceptButton;
                style14.Border = 1;
                style14.Padding = 4;

                var style15 = style14.Default;
                style15.ForeColor = SystemColors.ControlText;
                style15.BackColor = SystemColors.ControlLight;
                style15.BorderColor = SystemColors.Highlight;

                var style16 = style14.Hot;
                style16.ForeColor = SystemColors.ControlText;
                style16.BackColor = SystemColors.GradientInactiveCaption;
                style16.BorderColor = SystemColors.Highlight;

                var style17 = style14.Pressed;
                style17.ForeColor = SystemColors.ControlText;
                style17.BackColor = SystemColors.GradientActiveCaption;
                style17.BorderColor = SystemColors.HotTrack;

                var style18 = style14.HotPressed;
                style18.ForeColor = SystemColors.ControlText;
                style18.BackColor = SystemColors.GradientActiveCaption;
                style18.BorderColor = SystemColors.HotTrack;

                // Matches the accept button in every state except Default, where the border is
                // ControlDark instead of Highlight.
                var style19 = style12.CancelButton;
                style19.Border = 1;
                style19.Padding = 4;

                var style20 = style19.Default;
                style20.ForeColor = SystemColors.ControlText;
                style20.BackColor = SystemColors.ControlLight;
                style20.BorderColor = SystemColors.ControlDark;

                var style21 = style19.Hot;
                style21.ForeColor = SystemColors.ControlText;
                style21.BackColor = SystemColors.GradientInactiveCaption;
                style21.BorderColor = SystemColors.Highlight;

                var style22 = style19.Pressed;
                style22.ForeColor = SystemColors.ControlText;
                style22.BackColor = SystemColors.GradientActiveCaption;
                style22.BorderColor = SystemColors.HotTrack;

                var style23 = style19.HotPressed;
                style23.ForeColor = SystemColors.ControlText;
                style23.BackColor = SystemColors.GradientActiveCaption;
                style23.BorderColor = SystemColors.HotTrack;

                // The split button copies the rule item's colors state for state: no default
                // background, and ControlLight for hot and pressed.
                var style24 = style12.SplitButton;
                style24.Border = 1;
                style24.Padding = 4;

                var style25 = style24.Default;
                style25.ForeColor = SystemColors.ControlText;
                style25.BorderColor = SystemColors.ControlDark;

                var style26 = style24.Hot;
                style26.ForeColor = SystemColors.ControlText;
                style26.BackColor = SystemColors.ControlLight;
                style26.BorderColor = SystemColors.ControlDark;

                var style27 = style24.Pressed;
                style27.ForeColor = SystemColors.ControlText;
                style27.BackColor = SystemColors.ControlLight;
                style27.BorderColor = SystemColors.ControlDark;

                var style28 = style24.HotPressed;
                style28.ForeColor = SystemColors.ControlText;
                style28.BackColor = SystemColors.ControlLight;
                style28.BorderColor = SystemColors.ControlDark;

                // The image button keeps a ControlDark foreground on plain hover and turns
                // ControlText only in the two pressed states.
                var style29 = style12.ImageButton;
                style29.Default.ForeColor = SystemColors.ControlDark;

                var style30 = style29.Hot;
                style30.ForeColor = SystemColors.ControlDark;
                style30.BackColor = SystemColors.ControlLight;
                style30.BorderColor = SystemColors.ControlLight;

                var style31 = style29.Pressed;
                style31.ForeColor = SystemColors.ControlText;
                style31.BackColor = SystemColors.ControlLight;
                style31.BorderColor = SystemColors.ControlLight;

                var style32 = style29.HotPressed;
                style32.ForeColor = SystemColors.ControlText;
                style32.BackColor = SystemColors.ControlLight;
                style32.BorderColor = SystemColors.ControlLight;

                // The check box uses window colors throughout. Only its Default foreground
                // differs, using WindowFrame where the other states use WindowText.
                var style33 = style12.CheckBox;
                style33.Border = 1;

                var style34 = style33.Default;
                style34.ForeColor = SystemColors.WindowFrame;
                style34.BackColor = SystemColors.Window;
                style34.BorderColor = SystemColors.WindowFrame;

                var style35 = style33.Hot;
                style35.ForeColor = SystemColors.WindowText;
                style35.BackColor = SystemColors.Window;
                style35.BorderColor = SystemColors.WindowFrame;

                var style36 = style33.Pressed;
                style36.ForeColor = SystemColors.WindowText;
                style36.BackColor = SystemColors.Window;
                style36.BorderColor = SystemColors.WindowFrame;

                var style37 = style33.HotPressed;
                style37.ForeColor = SystemColors.WindowText;
                style37.BackColor = SystemColors.Window;
                style37.BorderColor = SystemColors.WindowFrame;

                var style38 = style12.TabButton;
                // Only the last Thickness component is nonzero, so the tab is drawn with a single
                // one-unit edge. Margins likewise leave that same side at zero.
                style38.Border = new Thickness(0, 0, 0, 1);
                style38.Padding = 4;
                style38.Margins = new Thickness(4, 4, 4, 0);

                style38.Default.ForeColor = SystemColors.ControlText;
                // Default and Hot set no BorderColor. Only the pressed states color the edge
                // HotTrack, so only a pressed tab shows the colored line.
                style38.Hot.ForeColor = SystemColors.HotTrack;

                var style39 = style38.Pressed;
                style39.ForeColor = SystemColors.HotTrack;
                style39.BorderColor = SystemColors.HotTrack;

                var style40 = style38.HotPressed;
                style40.ForeColor = SystemColors.HotTrack;
                style40.BorderColor = SystemColors.HotTrack;

                // Text boxes use the Selected and HotSelected states in place of Pressed, plus
                // Disabled and Invalid. Invalid matches Default except for its Color.Red border.
                var style41 = style.TextBoxes;
                style41.Border = 1;
                style41.Padding = 4;

                var style42 = style41.Default;
                style42.ForeColor = SystemColors.WindowText;
                style42.BackColor = SystemColors.Window;
                style42.BorderColor = SystemColors.ControlDark;

                var style43 = style41.Hot;
                style43.ForeColor = SystemColors.WindowText;
                style43.BackColor = SystemColors.Window;
                style43.BorderColor = SystemColors.WindowText;

                var style44 = style41.Selected;
                style44.ForeColor = SystemColors.WindowText;
                style44.BackColor = SystemColors.Window;
                style44.BorderColor = SystemColors.HotTrack;

                var style45 = style41.HotSelected;
                style45.ForeColor = SystemColors.WindowText;
                style45.BackColor = SystemColors.Window;
                style45.BorderColor = SystemColors.HotTrack;

                var style46 = style41.Disabled;
                style46.ForeColor = SystemColors.GrayText;
                style46.BackColor = SystemColors.Control;
                style46.BorderColor = SystemColors.ControlDark;

                var style47 = style41.Invalid;
                style47.ForeColor = SystemColors.WindowText;
                style47.BackColor = SystemColors.Window;
                style47.BorderColor = Color.Red;

                // The button inside a text box follows the glyph pattern: ControlDark at rest and
                // ControlText with a ControlLight border when hot or pressed.
                var style48 = style.TextBoxes.Button.Default;
                style48.ForeColor = SystemColors.ControlDark;
                style48.BorderColor = SystemColors.Control;

                var style49 = style.TextBoxes.Button.Hot;
                style49.ForeColor = SystemColors.ControlText;
                style49.BorderColor = SystemColors.ControlLight;

                var style50 = style.TextBoxes.Button.Pressed;
                style50.ForeColor = SystemColors.ControlText;
                style50.BorderColor = SystemColors.ControlLight;

                var style51 = style.TextBoxes.Button.HotPressed;
                style51.ForeColor = SystemColors.ControlText;
                style51.BorderColor = SystemColors.ControlLight;

                // The header is the only string style with a border and uniform padding. Titles
                // get a single-sided Thickness padding, and labels are drawn in GrayText.
                var style52 = style.Strings.Header;
                style52.Padding = 4;
                style52.Border = 1;
                style52.BorderColor = SystemColors.ControlDark;
                style52.ForeColor = SystemColors.ControlText;


                var style53 = style.Strings.Titles;
                style53.Padding = new Thickness(0, 4, 0, 0);
                style53.BorderColor = SystemColors.ControlDark;
                style53.ForeColor = SystemColors.ControlText;

                var style54 = style.Strings.Labels;
                style54.BorderColor = SystemColors.ControlDark;
                style54.ForeColor = SystemColors.GrayText;


                // The drop-down form and list both draw a one-unit WindowFrame line. The form uses
                // Control as its background, while the list uses Window and only one unit of
                // padding.
                var style55 = style.DropDowns.Form;

                style55.BackColor = SystemColors.Control;
                style55.BorderColor = SystemColors.WindowFrame;
                style55.Padding = 4;
                style55.Line = 1;
                style55.LineColor = SystemColors.WindowFrame;

                var style56 = style.DropDowns.List;

                style56.BackColor = SystemColors.Window;
                style56.BorderColor = SystemColors.WindowFrame;
                style56.Padding = 1;
                style56.Line = 1;
                style56.LineColor = SystemColors.WindowFrame;

                var style57 = style56.Items;
                style57.Border = 0;
                // Items have no border. Their padding has a first component of 20 and 4 on the
                // other three.
                style57.Padding = new Thickness(20, 4, 4, 4);

                style57.Default.ForeColor = SystemColors.ControlText;

                var style58 = style57.Hot;
                style58.ForeColor = SystemColors.ControlText;
                style58.BackColor = SystemColors.ControlLight;
                style58.BorderColor = SystemColors.ControlLight;

                var style59 = style57.Pressed;
                style59.ForeColor = SystemColors.ControlText;
                style59.BackColor = SystemColors.ControlLight;
                style59.BorderColor = SystemColors.ControlLight;

                // Unlike Hot and Pressed, which use ControlLight, HotPressed uses ControlDark, so
                // an item that is both hovered and pressed is drawn darker.
                var style60 = style57.HotPressed;
                style60.ForeColor = SystemColors.ControlText;
                style60.BackColor = SystemColors.ControlDark;
                style60.BorderColor = SystemColors.ControlDark;
                style2 = style;
            }
            base.EmptyTheme = style2;
        }
        #endregion

        #region IThemeProvider members
        /// <summary>
        /// Explicit implementation that returns the CurrentTheme inherited from BaseThemeProvider.
        /// </summary>
        BaseStyle IThemeProvider.CurrentTheme
        {
            get { return this.CurrentTheme; }
        }


        /// <summary>
        /// Explicit implementation that returns the DefaultTheme inherited from BaseThemeProvider.
        /// </summary>
        BaseStyle IThemeProvider.DefaultTheme
        {
            get { return this.DefaultTheme; }
        }
        #endregion
    }

    /// <summary>
    /// Represents values used for common styling properties of child elements of a <see cref="C1RulesManager"/> control.
    /// </summary>
    public class CommonStyle : FormStyle
    {
        /// <summary>
        /// Registers the nine named, typed properties this style stores. Each accessor below reads
        /// and writes through GetProperty and SetProperty using the same name string, so a name
        /// must match its registration exactly.
        /// </summary>
        internal CommonStyle(RulesThemeProvider provider) :
            base(provider, "CommonStyle",
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("BackColor", typeof(Color)),
            new StyledPropertyInfo("BorderColor", typeof(Color)),
            new StyledPropertyInfo("Line", typeof(int)),
            new StyledPropertyInfo("LineColor", typeof(Color)),
            new StyledPropertyInfo("ChildSpacingHorz", typeof(int)),
            new StyledPropertyInfo("ChildSpacingVert", typeof(int)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("EmptyBackColor", typeof(Color)))
        {
            // Registry-style root path under which this style's values are kept.
            this.Root = "C1RulesManager\\C1RulesManagerStyles\\Common";
            // Starting values for the properties this class adds. The built-in theme later sets
            // both spacings to 4 on the tree's Common style.
            ChildSpacingHorz = 0;
            ChildSpacingVert = 0;
            Margins = Thickness.Empty;
            EmptyBackColor = Color.Empty;
        }

        /// <summary>
        /// Gets or sets the amount of horizontal space between child elements.
        /// </summary>
        [C1Description("Style.ChildSpacingHorz", "Gets or sets the amount of horizontal space between child elements.")]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public int ChildSpacingHorz
        {
            // The registered type is int, so the stored object unboxes directly to int.
            get { return (int)GetProperty("ChildSpacingHorz"); }
            set { SetProperty(value, "ChildSpacingHorz"); }
        }

        /// <summary>
        /// Found by the WinForms designer by name, together with ResetChildSpacingHorz. The value
        /// is written only when it differs from the same property on the default theme's Common
        /// style.
        /// </summary>
        internal bool ShouldSerializeChildSpacingHorz()
        {
            return !object.Equals(ChildSpacingHorz, Default.ChildSpacingHorz);
        }
        /// <summary>
        /// Restores the value from the default theme's Common style, not from the constructor's
        /// zero.
        /// </summary>
        internal void ResetChildSpacingHorz()
        {
            ChildSpacingHorz = Default.ChildSpacingHorz;
        }

        /// <summary>
        /// Gets or sets the amount of vertical space between child elements.
        /// </summary>
        [C1Description("Style.ChildSpacingVert", "Gets or sets the amount of vertical space between child elements.")]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public int ChildSpacingVert
        {
            get { return (int)GetProperty("ChildSpacingVert"); }
            set { SetProperty(value, "ChildSpacingVert"); }
        }
        /// <summary>
        /// Same pattern as the horizontal spacing: serialize only when the value differs from the
        /// default theme's value.
        /// </summary>
        internal bool ShouldSerializeChildSpacingVert()
        {
            return !object.Equals(ChildSpacingVert, this.Default.ChildSpacingVert);
        }
        internal void ResetChildSpacingVert()
        {
            this.ChildSpacingVert = this.Default.ChildSpacingVert;
        }

        /// <summary>
        /// Gets or sets the thickness of the margins around the element.
        /// </summary>
        [C1Description("Style.Margins", "Gets or sets the thickness of the margins around the element.")]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public Thickness Margins
        {
            get { return (Thickness)GetProperty("Margins"); }
            set { SetProperty(value, "Margins"); }
        }

        /// <summary>
        /// Thickness values are compared through object.Equals after boxing, so the result depends
        /// on Thickness's own equality.
        /// </summary>
        internal bool ShouldSerializeMargins()
        {
            return !object.Equals(Margins, this.Default.Margins);
        }
        internal void ResetMargins()
        {
            Margins = this.Default.Margins;
        }


        /// <summary>
        /// Gets or sets the <see cref="System.Drawing.Color"/> used to paint the empty space background
        /// </summary>
        [C1Description("Style.EmptyBackColor", " Gets or sets the System.Drawing.Color used to paint the empty space background")]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public Color EmptyBackColor
        {
            get { return (Color)GetProperty("EmptyBackColor"); }
            set { SetProperty(value, "EmptyBackColor"); }
        }
        /// <summary>
        /// Compares against the default theme. Color.Empty set in the constructor counts as
        /// non-default only if the default theme holds a different color.
        /// </summary>
        internal bool ShouldSerializeEmptyBackColor()
        {
            return !object.Equals(EmptyBackColor, this.Default.EmptyBackColor);
        }
        internal void ResetEmptyBackColor()
        {
            EmptyBackColor = this.Default.EmptyBackColor;
        }

        /// <summary>
        /// Copies style attribute values to a specified style.
        /// </summary>
        /// <param name="dst"><see cref="C1.Framework.Style"/> that receives the attributes.</param>
        /// <returns>True.</returns>
        public override bool ApplyToStyle(C1.Framework.Style dst)
        {
            // A null target copies nothing and reports false. Every other path reports true.
            if (dst == null)
            {
                return false;
            }

            // Copies the inherited attributes first, so the Margins assignment that follows leaves
            // its scaled value in dst.
            base.ApplyToStyle(dst);

            // Margins are stored unscaled and scaled for the current DPI only when copied into the
            // drawing style.
            dst.Margins = Util.HighDpi.Scale(this.Margins);

            return true;
        }
        #region BaseStyle
        protected override BaseStyle DefaultStyle
        {
            // Resolves defaults through the provider's DefaultTheme, cast to RulesManagerStyles,
            // and takes its Common branch. The Default property and all ShouldSerialize and Reset
            // methods depend on this.
            get { return ((RulesManagerStyles)ThemeProvider?.DefaultTheme).Common; }
        }

        public override BaseStyle Clone()
        {

            // Builds a fresh style on the same provider, then Copy takes over this instance's
            // stored values.
            CommonStyle clone = new CommonStyle((RulesThemeProvider)ThemeProvider);
            clone.Copy(this);
            return clone;
        }
        #endregion
        #region Default
        /// <summary>
        /// Typed view of DefaultStyle. The as cast yields null if the default theme's Common branch
        /// is not a CommonStyle.
        /// </summary>
        CommonStyle Default
        {
            get { return this.DefaultStyle as CommonStyle; }
        }
        #endregion
    }

    /// <summary>
    /// Represents values used for item styling properties of the <see cref="C1RulesManager"/> control.
    /// </summary>
    public class RuleItemStyle : ClickableElementStyle
    {
        /// <summary>
        /// Registers eleven named properties. Default, Hot, Pressed, HotPressed and Glyph are
        /// nested style objects rather than plain values, and Font and Font2 are separate fonts.
        /// </summary>
        internal RuleItemStyle(BaseThemeProvider provider) :
            base(provider, "RuleItemStyle",
            new StyledPropertyInfo("Border", typeof(Thickness)),
            new StyledPropertyInfo("Padding", typeof(Thickness)),
            new StyledPropertyInfo("Margins", typeof(Thickness)),
            new StyledPropertyInfo("Corners", typeof(Corners)),
            new StyledPropertyInfo("Default", typeof(StateElementStyle)),
            new StyledPropertyInfo("Hot", typeof(StateElementStyle)),
            new StyledPropertyInfo("Pressed", typeof(StateElementStyle)),
            new StyledPropertyInfo("HotPressed", typeof(StateElementStyle)),
            new StyledPropertyInfo("Font", typeof(Font)),
            new StyledPropertyInfo("Font2", typeof(Font)),
            new StyledPropertyInfo("Glyph", typeof(ClickableElementStyle)))
        {
            // Root must be set before the child styles are built, because each child's path is
            // formed from it.
            this.Root = "C1RulesManager\\C1RulesManagerStyles\\Rules";
            // Both fonts start unset. BaseApplyToStyle copies Font into the target as it is, so a
            // null Font is passed on unchanged.
            Font = null;
            Font2 = null;
            // Each child style gets a name prefixed to this style's Name, a path under Root, and a
            // lambda that fetches the matching child from the default Rules style. The lambda
            // captures this and reads DefaultInternal each time it runs, so the default is looked
            // up when it is needed, not during construction.
            this.Glyph = new ClickableElementStyle(provider, "Glyph" + this.Name,
                Root + "\\" + "Glyph",
                () => { return this.DefaultInternal.Glyph; });

            // The four state children follow the same pattern as the glyph, each bound to the
            // same-named state on the default Rules style.
            this.Default = new StateElementStyle(provider, "Default" + this.Name,
                Root + "\\" + "Default",
                () => { return this.DefaultInternal.Default; });

            this.Hot = new StateElementStyle(provider, "Hot" + this.Name,
                Root + "\\" + "Hot",
                () => { return this.DefaultInternal.Hot; });

            this.Pressed = new StateElementStyle(provider, "Pressed" + this.Name,
                Root + "\\" + "Pressed",
                () => { return this.DefaultInternal.Pressed; });

            this.HotPressed = new StateElementStyle(provider, "HotPressed" + this.Name,
                Root + "\\" + "HotPressed",
                () => { return this.DefaultInternal.HotPressed; });
        }

        /// <summary>
        /// Gets or sets text font of element.
        /// </summary>
        [C1Description("Style.Font", "Gets or sets text font of element.")]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public Font Font
        {
            get { return (Font)GetProperty("Font"); }
            set { SetProperty(value, "Font"); }
        }
        /// <summary>
        /// Compares against the default Rules style's Font through object.Equals.
        /// </summary>
        internal bool ShouldSerializeFont()
        {
            return !object.Equals(Font, this.DefaultInternal.Font);
        }
        internal void ResetFont()
        {
            Font = this.DefaultInternal.Font;
        }

        /// <summary>
        /// Gets or sets label font of the element.
        /// </summary>
        [C1Description("Style.Font2", "Gets or sets label font of the element.")]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public Font Font2
        {
            get { return (Font)GetProperty("Font2"); }
            set { SetProperty(value, "Font2"); }
        }
        /// <summary>
        /// Font2 is serialized and reset against the default theme, like Font, but BaseApplyToStyle
        /// never copies it into the drawing style.
        /// </summary>
        internal bool ShouldSerializeFont2()
        {
            return !object.Equals(Font2, this.DefaultInternal.Font2);
        }
        internal void ResetFont2()
        {
            Font2 = this.DefaultInternal.Font2;
        }

        /// <summary>
        /// Gets style containing display attributes that 
        /// determine the general appearance of the glyph button.
        /// </summary>
        [C1Description("Style.Glyph", "Gets style containing display attributes that determine the general appearance of the glyph button.")]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Content)]
        public ClickableElementStyle Glyph
        {
            get { return (ClickableElementStyle)GetProperty("Glyph"); }
            set { SetProperty(value, "Glyph"); }
        }

        /// <summary>
        /// Glyph is a nested style, so it counts for serialization when any of its own values
        /// differ from their defaults, which its IsDefault reports.
        /// </summary>
        internal bool ShouldSerializeGlyph()
        {
            return !Glyph.IsDefault;
        }
        /// <summary>
        /// Resets the existing glyph style in place instead of replacing it, so the object and its
        /// default lookup stay the same.
        /// </summary>
        internal void ResetGlyph()
        {
            this.Glyph.Reset();
        }
        #region BaseStyle
        protected override BaseStyle DefaultStyle
        {
            // Default lookups for rule items go to the Rules branch of the provider's default
            // theme.
            get { return ((RulesManagerStyles)ThemeProvider?.DefaultTheme).Rules; }
        }
        /// <summary>
        /// A null target is ignored without error. Otherwise the inherited attributes are copied
        /// first, and then only Font, not Font2, is written.
        /// </summary>
        protected override void BaseApplyToStyle(C1.Framework.Style dst)
        {
            if (dst == null)
            {
                return;
            }
            base.BaseApplyToStyle(dst);
            dst.Font = Font;
        }

        public override BaseStyle Clone()
        {
            // The provider is cast back to RulesThemeProvider for the new instance, and Copy then
            // takes over the stored values, including the nested state styles.
            RuleItemStyle clone = new RuleItemStyle((RulesThemeProvider)ThemeProvider);
            clone.Copy(this);

            return clone;
        }
        #endregion
        #region DefaultInternal
        /// <summary>
        /// Typed view of DefaultStyle, used by the child-style lambdas and by the font
        /// ShouldSerialize and Reset methods.
        /// </summary>
        RuleItemStyle DefaultInternal
        {
            get { return this.DefaultStyle as RuleItemStyle; }
        }
        #endregion
    }
}
