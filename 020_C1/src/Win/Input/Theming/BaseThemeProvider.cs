/*
 * Seven internal theme providers each override CreateEmptyTheme to build the default styles for
 * one input control: text box, label, range slider, split button, radio button, check box and
 * button. Each override creates the control's styles object, passing the provider itself, and sets
 * sizes such as padding, margins and border. It then fills colours for each visual state the
 * styles object exposes, for example Default, Hot, Pressed, HotPressed, Focused, Readonly and
 * Disabled, and finally stores the result in EmptyTheme. Most colours come from SystemColors, so
 * the defaults follow the Windows colour scheme; a few text box borders come from Consts, and some
 * backgrounds are Color.Empty or Color.Transparent.
 */
using System.Drawing;

using C1.Win.Themes;
using C1.Win.Input.Styles;
using C1.Win.Input;
using C1.Framework;
using C1.Win.Input.Utils;

namespace C1.Win.Input.Theming
{
    /// <summary>
    /// Text box defaults: a one-unit border around three units of padding. The five states keep the
    /// window text colour throughout and differ mainly in border colour, and in background for the
    /// read-only and disabled states.
    /// </summary>
    internal class TextBoxThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            // Every override in this file opens the same way, handing this provider to the new
            // styles object's constructor.
            TextBoxStyles theme = new TextBoxStyles(this);

            theme.Padding = new Thickness(3);
            theme.Margins = new Thickness(0);
            theme.Border = new Thickness(1);

            StateElementStyle style;

            style = theme.Default;
            style.BackColor = SystemColors.Window;
            style.ForeColor = SystemColors.WindowText;
            // The default, hover, read-only and disabled borders come from shared constants in
            // Consts, so editing those constants changes this theme's borders; only the focused
            // state uses a system colour.
            style.BorderColor = Consts.DefaultTextBoxBorderColor;

            style = theme.Hot;
            style.BackColor = SystemColors.Window;
            style.ForeColor = SystemColors.WindowText;
            style.BorderColor = Consts.HotTextBoxBorderColor;

            style = theme.Focused;
            style.BackColor = SystemColors.Window;
            style.ForeColor = SystemColors.WindowText;
            // Focus shows only through the border, which takes the system highlight colour;
            // background and text match the default state.
            style.BorderColor = SystemColors.Highlight;

            style = theme.Readonly;
            // Read-only keeps the default border but switches the background to the control face
            // colour.
            style.BackColor = SystemColors.Control;
            style.ForeColor = SystemColors.WindowText;
            style.BorderColor = Consts.DefaultTextBoxBorderColor;

            style = theme.Disabled;
            // Disabled text keeps WindowText, the same as the enabled states; only the background
            // and the border colour mark the state.
            style.ForeColor = SystemColors.WindowText;
            style.BackColor = SystemColors.Control;
            style.BorderColor = Consts.DisabledTextBoxBorderColor;

            // EmptyTheme is assigned last in every override, so within these methods it only ever
            // receives a fully configured styles object.
            this.EmptyTheme = theme;
        }
    }

    /// <summary>
    /// Label defaults: zero border width and a background of Color.Empty, which in System.Drawing
    /// means no colour was chosen and is distinct from Color.Transparent. Only the Default and
    /// Disabled states are set.
    /// </summary>
    internal class LabelThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            LabelStyles theme = new LabelStyles(this);

            theme.Padding = new Thickness(3);
            theme.Margins = new Thickness(0);
            // Border width is zero, yet each state below still supplies ActiveBorder as its
            // BorderColor.
            theme.Border = new Thickness(0);

            StateElementStyle style;

            style = theme.Default;
            style.BackColor = Color.Empty;
            style.ForeColor = SystemColors.ControlText;
            style.BorderColor = SystemColors.ActiveBorder;

            style = theme.Disabled;
            // A disabled label differs from the default only by its dimmer ControlDark text.
            style.ForeColor = SystemColors.ControlDark;
            style.BackColor = Color.Empty;
            style.BorderColor = SystemColors.ActiveBorder;

            this.EmptyTheme = theme;
        }
    }

    /// <summary>
    /// Range slider defaults are split into three separately configured groups: Common for the
    /// whole control, Bar, and Thumb, each with its own state set.
    /// </summary>
    internal class RangeSliderThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            RangeSliderStyles theme = new RangeSliderStyles(this);

            RangeSliderCommonStyle common = theme.Common;

            // The common group is left bare, with empty margins, border, corners and colours;
            // padding is its only non-zero size.
            common.Margins = Thickness.Empty;
            common.Padding = new Thickness(4, 2);
            common.Border = Thickness.Empty;
            common.Corners = Corners.Empty;

            common.BackColor = Color.Empty;
            common.BorderColor = Color.Empty;

            RangeSliderBarStyle bar = theme.Bar;

            // Bar.Border takes a plain number here, unlike Thumb.Border below, which takes a
            // Thickness.
            bar.Border = 1;
            // 1.0f / 5 is float division and evaluates to 0.2f; written as 1 / 5 it would be
            // integer division and give 0.
            bar.Thickness = 1.0f / 5;

            StateBarStyle style;

            style = bar.Default;
            // The bar background is Color.Transparent, a real colour with zero alpha, rather than
            // the Color.Empty used by the common group.
            style.BackColor = Color.Transparent;
            style.BorderColor = SystemColors.ActiveBorder;

            // Selected is identical to Default; only Disabled changes the bar, giving it an
            // InactiveBorder border.
            style = bar.Selected;
            style.BackColor = Color.Transparent;
            style.BorderColor = SystemColors.ActiveBorder;

            style = bar.Disabled;
            style.BackColor = Color.Transparent;
            style.BorderColor = SystemColors.InactiveBorder;

            RangeSliderThumbStyle thumb = theme.Thumb;

            thumb.Border = new Thickness(1);
            thumb.Corners = Corners.Empty;
            // Thumbs are 6 wide, with a one-unit border and empty corners.
            thumb.Width = 6;

            style = thumb.Default;
            style.BackColor = SystemColors.Control;
            style.BorderColor = SystemColors.ActiveBorder;

            // Hot and Pressed reuse the pairs from ButtonThemeProvider: GradientInactiveCaption
            // with Highlight, and GradientActiveCaption with HotTrack. As a result, thumbs and
            // buttons change colour alike.
            style = thumb.Hot;
            style.BackColor = SystemColors.GradientInactiveCaption;
            style.BorderColor = SystemColors.Highlight;

            style = thumb.Pressed;
            style.BackColor = SystemColors.GradientActiveCaption;
            style.BorderColor = SystemColors.HotTrack;

            // HotPressed repeats Pressed exactly.
            style = thumb.HotPressed;
            style.BackColor = SystemColors.GradientActiveCaption;
            style.BorderColor = SystemColors.HotTrack;

            style = thumb.Disabled;
            style.BackColor = SystemColors.ScrollBar;
            style.BorderColor = SystemColors.ActiveBorder;

            this.EmptyTheme = theme;
        }
    }

    /// <summary>
    /// Split button defaults: the face uses the same state colours as ButtonThemeProvider. On top
    /// of that come a DropDown style and an Item style with its own state set plus an Icon entry.
    /// </summary>
    internal class SplitButtonThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            SplitButtonStyles theme = new SplitButtonStyles(this);

            theme.Padding = new Thickness(3);
            theme.Margins = new Thickness(0);
            theme.Border = new Thickness(1);

            StateElementStyle style;

            style = theme.Default;
            style.BackColor = SystemColors.Control;
            style.ForeColor = SystemColors.ControlText;
            style.BorderColor = SystemColors.ActiveBorder;

            style = theme.Hot;
            style.ForeColor = SystemColors.ControlText;
            style.BackColor = SystemColors.GradientInactiveCaption;
            style.BorderColor = SystemColors.Highlight;

            style = theme.Pressed;
            style.ForeColor = SystemColors.ControlText;
            style.BackColor = SystemColors.GradientActiveCaption;
            style.BorderColor = SystemColors.HotTrack;

            style = theme.HotPressed;
            style.ForeColor = SystemColors.ControlText;
            style.BackColor = SystemColors.GradientActiveCaption;
            style.BorderColor = SystemColors.HotTrack;

            style = theme.Disabled;
            style.ForeColor = SystemColors.ControlDark;
            style.BackColor = SystemColors.ScrollBar;
            style.BorderColor = SystemColors.ActiveBorder;

            // The qualified name resolves to C1.Win.Input.Styles.DropDownStyle through the
            // enclosing C1.Win.Input namespace.
            Styles.DropDownStyle dropDown = theme.DropDown;

            dropDown.BackColor = SystemColors.Menu;
            dropDown.Border = new Thickness(1);
            dropDown.BorderColor = SystemColors.ActiveBorder;

            SplitButtonItemStyle item = theme.Item;
            StateElementStyle is_;

            // Items use the menu palette: Menu with MenuText normally, and MenuHighlight with
            // HighlightText for Hot, Pressed and HotPressed alike.
            is_ = item.Default;
            is_.BackColor = SystemColors.Menu;
            is_.ForeColor = SystemColors.MenuText;

            is_ = item.Hot;
            is_.BackColor = SystemColors.MenuHighlight;
            is_.ForeColor = SystemColors.HighlightText;

            is_ = item.Pressed;
            is_.BackColor = SystemColors.MenuHighlight;
            is_.ForeColor = SystemColors.HighlightText;

            is_ = item.HotPressed;
            is_.BackColor = SystemColors.MenuHighlight;
            is_.ForeColor = SystemColors.HighlightText;

            is_ = item.Disabled;
            is_.BackColor = SystemColors.ScrollBar;
            is_.ForeColor = SystemColors.ControlDark;

            // Icon is the only item entry that sets a BorderColor (HotTrack), and its background
            // matches the button's Hot background.
            is_ = item.Icon;
            is_.ForeColor = SystemColors.MenuText;
            is_.BackColor = SystemColors.GradientInactiveCaption;
            is_.BorderColor = SystemColors.HotTrack;

            this.EmptyTheme = theme;
        }
    }

    /// <summary>
    /// Radio button defaults fill two groups. Button gets Default, Hot and Pressed states. Normal
    /// is split into text states and glyph states.
    /// </summary>
    internal class RadioButtonThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            RadioButtonStyles theme = new RadioButtonStyles(this);

            theme.Padding = new Thickness(1);
            theme.Margins = new Thickness(0);

            // Only Button gets a border width; Normal's border is cleared below.
            theme.Button.Border = new Thickness(1);

            StateElementStyle bs;

            bs = theme.Button.Default;
            bs.BackColor = SystemColors.Control;
            bs.ForeColor = SystemColors.ControlText;
            bs.BorderColor = SystemColors.ActiveBorder;

            bs = theme.Button.Hot;
            bs.ForeColor = SystemColors.ControlText;
            bs.BackColor = SystemColors.GradientInactiveCaption;
            bs.BorderColor = SystemColors.Highlight;

            bs = theme.Button.Pressed;
            bs.ForeColor = SystemColors.ControlText;
            bs.BackColor = SystemColors.GradientActiveCaption;
            bs.BorderColor = SystemColors.HotTrack;

            // Normal is a CheckBoxStyle, the same type CheckBoxThemeProvider fills for its Normal
            // group, and it receives the same values here.
            CheckBoxStyle normal = theme.Normal;
            StateElementStyle ns;

            normal.Border = Thickness.Empty;

            ns = normal.Text;
            ns.BackColor = Color.Empty;
            ns.ForeColor = SystemColors.ControlText;
            ns.BorderColor = SystemColors.ActiveBorder;

            ns = normal.TextDisabled;
            ns.BackColor = Color.Empty;
            ns.ForeColor = SystemColors.ControlDark;
            ns.BorderColor = SystemColors.ActiveBorder;

            StateGlyphStyle gs;

            // The glyph background stays ControlLightLight except while pressed. The glyph
            // foreground steps from ControlText to Highlight on hover, HotTrack when pressed, and
            // ScrollBar when disabled.
            gs = normal.Glyph;
            gs.BackColor = SystemColors.ControlLightLight;
            gs.ForeColor = SystemColors.ControlText;

            gs = normal.GlyphHot;
            gs.BackColor = SystemColors.ControlLightLight;
            gs.ForeColor = SystemColors.Highlight;

            gs = normal.GlyphPressed;
            gs.BackColor = SystemColors.GradientActiveCaption;
            gs.ForeColor = SystemColors.HotTrack;

            gs = normal.GlyphHotPressed;
            gs.BackColor = SystemColors.GradientActiveCaption;
            gs.ForeColor = SystemColors.HotTrack;

            gs = normal.GlyphDisabled;
            gs.BackColor = SystemColors.ControlLightLight;
            gs.ForeColor = SystemColors.ScrollBar;

            this.EmptyTheme = theme;
        }
    }

    /// <summary>
    /// Check box defaults match RadioButtonThemeProvider value for value, except that Button also
    /// sets HotPressed and Disabled states.
    /// </summary>
    internal class CheckBoxThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            CheckBoxStyles theme = new CheckBoxStyles(this);

            theme.Padding = new Thickness(1);
            theme.Margins = new Thickness(0);

            theme.Button.Border = new Thickness(1);

            StateElementStyle bs;

            bs = theme.Button.Default;
            bs.BackColor = SystemColors.Control;
            bs.ForeColor = SystemColors.ControlText;
            bs.BorderColor = SystemColors.ActiveBorder;

            bs = theme.Button.Hot;
            bs.ForeColor = SystemColors.ControlText;
            bs.BackColor = SystemColors.GradientInactiveCaption;
            bs.BorderColor = SystemColors.Highlight;

            bs = theme.Button.Pressed;
            bs.ForeColor = SystemColors.ControlText;
            bs.BackColor = SystemColors.GradientActiveCaption;
            bs.BorderColor = SystemColors.HotTrack;

            bs = theme.Button.HotPressed;
            bs.ForeColor = SystemColors.ControlText;
            bs.BackColor = SystemColors.GradientActiveCaption;
            bs.BorderColor = SystemColors.HotTrack;

            // Disabled uses ControlDark text on the ScrollBar colour, the same pair as the
            // disabled button and split button faces in this file.
            bs = theme.Button.Disabled;
            bs.ForeColor = SystemColors.ControlDark;
            bs.BackColor = SystemColors.ScrollBar;
            bs.BorderColor = SystemColors.ActiveBorder;

            CheckBoxStyle normal = theme.Normal;
            StateElementStyle ns;
            
            normal.Border = Thickness.Empty;

            ns = normal.Text;
            ns.BackColor = Color.Empty;
            ns.ForeColor = SystemColors.ControlText;
            ns.BorderColor = SystemColors.ActiveBorder;

            ns = normal.TextDisabled;
            ns.BackColor = Color.Empty;
            ns.ForeColor = SystemColors.ControlDark;
            ns.BorderColor = SystemColors.ActiveBorder;

            StateGlyphStyle gs;

            gs = normal.Glyph;
            gs.BackColor = SystemColors.ControlLightLight;
            gs.ForeColor = SystemColors.ControlText;

            gs = normal.GlyphHot;
            gs.BackColor = SystemColors.ControlLightLight;
            gs.ForeColor = SystemColors.Highlight;

            gs = normal.GlyphPressed;
            gs.BackColor = SystemColors.GradientActiveCaption;
            gs.ForeColor = SystemColors.HotTrack;

            gs = normal.GlyphHotPressed;
            gs.BackColor = SystemColors.GradientActiveCaption;
            gs.ForeColor = SystemColors.HotTrack;

            gs = normal.GlyphDisabled;
            gs.BackColor = SystemColors.ControlLightLight;
            gs.ForeColor = SystemColors.ScrollBar;

            this.EmptyTheme = theme;
        }
    }

    /// <summary>
    /// Plain button defaults; SplitButtonThemeProvider and the check box Button group repeat these
    /// state colours value for value.
    /// </summary>
    internal class ButtonThemeProvider : BaseThemeProvider
    {
        protected override void CreateEmptyTheme()
        {
            ButtonStyles theme = new ButtonStyles(this);

            theme.Padding = new Thickness(3);
            theme.Margins = new Thickness(0);
            theme.Border = new Thickness(1);

            StateElementStyle style;

            style = theme.Default;
            style.BackColor = SystemColors.Control;
            style.ForeColor = SystemColors.ControlText;
            style.BorderColor = SystemColors.ActiveBorder;

            style = theme.Hot;
            style.ForeColor = SystemColors.ControlText;
            style.BackColor = SystemColors.GradientInactiveCaption;
            style.BorderColor = SystemColors.Highlight;

            style = theme.Pressed;
            style.ForeColor = SystemColors.ControlText;
            style.BackColor = SystemColors.GradientActiveCaption;
            style.BorderColor = SystemColors.HotTrack;

            style = theme.HotPressed;
            style.ForeColor = SystemColors.ControlText;
            style.BackColor = SystemColors.GradientActiveCaption;
            style.BorderColor = SystemColors.HotTrack;

            style = theme.Disabled;
            style.ForeColor = SystemColors.ControlDark;
            style.BackColor = SystemColors.ScrollBar;
            style.BorderColor = SystemColors.ActiveBorder;

            this.EmptyTheme = theme;
        }
    }
}
