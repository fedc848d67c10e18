/*
 * Reads scroll bar appearance from a theme into twelve cached Style objects, six for each
 * orientation, and later copies or shares them onto ScrollBarElement instances.
 * StoreScrollBarElementStyles must run first: it builds every style from values found under the
 * given theme path, falling back to system metrics and embedded arrow images, while
 * ClearScrollBarElementStyles drops them all. ApplyScrollBarElementStyles picks the set matching
 * an element's orientation and sizes the element from it. The private helpers turn theme brushes
 * into background brush settings and recolor arrow glyphs pixel by pixel into one image per button
 * state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Themes.Shared;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Shared.Themes
{
    /// <summary>
    /// Stores various default style definitions for <see cref="ScrollBarElement"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ScrollBarElementStyles
    {
        /// <summary>
        /// The vertical set: the whole bar, its two line buttons, its two page buttons and the
        /// thumb. All are null until StoreScrollBarElementStyles runs, and null again after
        /// ClearScrollBarElementStyles.
        /// </summary>
        private Style _verticalScrollBarElement;
        private Style _verticalLineUpButton;
        private Style _verticalPageUpButton;
        private Style _verticalThumb;
        private Style _verticalPageDownButton;
        private Style _verticalLineDownButton;

        /// <summary>
        /// Horizontal counterparts of the vertical set. Here the line up button carries the left
        /// arrow glyph and the line down button carries the right arrow glyph.
        /// </summary>
        private Style _horizontalScrollBarElement;
        private Style _horizontalLineUpButton;
        private Style _horizontalPageUpButton;
        private Style _horizontalThumb;
        private Style _horizontalPageDownButton;
        private Style _horizontalLineDownButton;

        /// <summary>
        /// Stores the basic element styles.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void StoreScrollBarElementStyles(object theme, string scrollBarsPath)
        {
            // Every theme read below goes through this proxy. Keys are built by appending a
            // backslash-separated suffix to scrollBarsPath.
            var themeProxy = new C1ThemeProxy(theme);
            if (themeProxy != null)
            {
                // Each call replaces all twelve styles with fresh instances, so values from an
                // earlier theme never carry over into the new set.
                this._verticalScrollBarElement = new Style();
                this._verticalLineUpButton = new Style();
                this._verticalPageUpButton = new Style();
                this._verticalThumb = new Style();
                this._verticalPageDownButton = new Style();
                this._verticalLineDownButton = new Style();

                this._horizontalScrollBarElement = new Style();
                this._horizontalLineUpButton = new Style();
                this._horizontalPageUpButton = new Style();
                this._horizontalThumb = new Style();
                this._horizontalPageDownButton = new Style();
                this._horizontalLineDownButton = new Style();


                // The four page buttons receive nothing from the theme except a transparent back
                // color.
                this._verticalPageUpButton.BackColor = Color.Transparent;
                this._verticalPageDownButton.BackColor = Color.Transparent;
                this._horizontalPageUpButton.BackColor = Color.Transparent;
                this._horizontalPageDownButton.BackColor = Color.Transparent;


                // The second GetInt argument is the fallback system metric. Only Width is set on
                // the vertical bar style and only Height on the horizontal one, and those are
                // exactly the values ApplyScrollBarElementStyles reads back when it sizes an
                // element.
                this._verticalScrollBarElement.Width = themeProxy.GetInt(scrollBarsPath + @"\VerticalWidth",
                    SystemInformation.VerticalScrollBarWidth);


                this._horizontalScrollBarElement.Height = themeProxy.GetInt(scrollBarsPath + @"\HorizontalHeight",
                    SystemInformation.HorizontalScrollBarHeight);


                // Both vertical arrow buttons share this one height. It falls back to the system
                // arrow height.
                int height = themeProxy.GetInt(scrollBarsPath + @"\Buttons\VerticalButtonHeight",
                    SystemInformation.VerticalScrollBarArrowHeight);

                this._verticalLineUpButton.Height = height;
                this._verticalLineDownButton.Height = height;


                // The left and right arrow buttons share this width. Its fallback is the system
                // horizontal arrow width.
                int width = themeProxy.GetInt(scrollBarsPath + @"\Buttons\VerticalButtonHeight",
                    SystemInformation.HorizontalScrollBarArrowWidth);

                this._horizontalLineUpButton.Width = width;
                this._horizontalLineDownButton.Width = width;


                // Thumb padding is set only when the theme has the key; otherwise the thumb keeps
                // the Style default. GetThickness appends the side names directly to this key.
                if (themeProxy.HasValue(scrollBarsPath + @"\Thumb\VerticalThumbPadding"))
                {
                    this._verticalThumb.Padding = GetThickness(themeProxy,
                        scrollBarsPath + @"\Thumb\VerticalThumbPadding");
                }
                if (themeProxy.HasValue(scrollBarsPath + @"\Thumb\HorizontalThumbPadding"))
                {
                    this._horizontalThumb.Padding = GetThickness(themeProxy,
                        scrollBarsPath + @"\Thumb\HorizontalThumbPadding");
                }


                // Vertical parts get the brush through OrthogonalizeThemeLinearBrush, which lowers
                // a linear brush's Angle by 90 on the object it is handed; horizontal parts take
                // the brush as read. For example, a theme angle of 90 becomes 0 for the vertical
                // track. Each ApplyBrush call is fed by its own GetBrush call.
                if (themeProxy.HasValue(scrollBarsPath + @"\TrackBackground"))
                {
                    ApplyBrush(this._verticalScrollBarElement.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\TrackBackground")));
                    ApplyBrush(this._horizontalScrollBarElement.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\TrackBackground"));
                }


                // The arrow buttons' default background follows the same orientation rule:
                // vertical buttons get the rotated brush and horizontal buttons get the brush
                // unchanged.
                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Default\Background"))
                {
                    ApplyBrush(this._verticalLineUpButton.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Default\Background")));
                    ApplyBrush(this._verticalLineDownButton.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Default\Background")));
                    ApplyBrush(this._horizontalLineUpButton.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Default\Background"));
                    ApplyBrush(this._horizontalLineDownButton.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Default\Background"));
                }

                // A border color in the theme also switches on a one-pixel border for all four
                // arrow buttons. Without the key, they keep whatever border Style gives by
                // default.
                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Default\BorderColor"))
                {
                    this._verticalLineUpButton.Border = new Thickness(1);
                    this._verticalLineDownButton.Border = new Thickness(1);
                    this._horizontalLineUpButton.Border = new Thickness(1);
                    this._horizontalLineDownButton.Border = new Thickness(1);

                    Color clr = themeProxy.GetColor(scrollBarsPath + @"\Buttons\Default\BorderColor");
                    this._verticalLineUpButton.BorderColor = clr;
                    this._verticalLineDownButton.BorderColor = clr;
                    this._horizontalLineUpButton.BorderColor = clr;
                    this._horizontalLineDownButton.BorderColor = clr;
                }


                // Color.Empty remains when the key is absent. Its ToArgb value is 0, so
                // GetColoredArrow then produces a black glyph for this state.
                var arrowColor = Color.Empty;
                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Default\ArrowColor"))
                {
                    arrowColor = themeProxy.GetColor(scrollBarsPath + @"\Buttons\Default\ArrowColor");
                }


                // The state sub-styles must exist before the brush, border and ApplyArrowStyle
                // steps, because those steps write into Hot, HotPressed and Disabled without
                // creating them.
                this._verticalLineUpButton.Hot = new Style();
                this._verticalLineDownButton.Hot = new Style();
                this._horizontalLineUpButton.Hot = new Style();
                this._horizontalLineDownButton.Hot = new Style();

                // The Hot state repeats the default-state steps: a background brush, rotated for
                // the vertical buttons, then an optional one-pixel border, then the arrow color.
                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Hot\Background"))
                {
                    ApplyBrush(this._verticalLineUpButton.Hot.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Hot\Background")));
                    ApplyBrush(this._verticalLineDownButton.Hot.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Hot\Background")));
                    ApplyBrush(this._horizontalLineUpButton.Hot.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Hot\Background"));
                    ApplyBrush(this._horizontalLineDownButton.Hot.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Hot\Background"));
                }

                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Hot\BorderColor"))
                {
                    this._verticalLineUpButton.Hot.Border = new Thickness(1);
                    this._verticalLineDownButton.Hot.Border = new Thickness(1);
                    this._horizontalLineUpButton.Hot.Border = new Thickness(1);
                    this._horizontalLineDownButton.Hot.Border = new Thickness(1);

                    Color clr = themeProxy.GetColor(scrollBarsPath + @"\Buttons\Hot\BorderColor");
                    this._verticalLineUpButton.Hot.BorderColor = clr;
                    this._verticalLineDownButton.Hot.BorderColor = clr;
                    this._horizontalLineUpButton.Hot.BorderColor = clr;
                    this._horizontalLineDownButton.Hot.BorderColor = clr;
                }

                var hotArrowColor = Color.Empty;
                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Hot\ArrowColor"))
                {
                    hotArrowColor = themeProxy.GetColor(scrollBarsPath + @"\Buttons\Hot\ArrowColor");
                }


                // The pressed state follows the same three steps, using the HotPressed keys.
                this._verticalLineUpButton.HotPressed = new Style();
                this._verticalLineDownButton.HotPressed = new Style();
                this._horizontalLineUpButton.HotPressed = new Style();
                this._horizontalLineDownButton.HotPressed = new Style();

                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\HotPressed\Background"))
                {
                    ApplyBrush(this._verticalLineUpButton.HotPressed.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Buttons\HotPressed\Background")));
                    ApplyBrush(this._verticalLineDownButton.HotPressed.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Buttons\HotPressed\Background")));
                    ApplyBrush(this._horizontalLineUpButton.HotPressed.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Buttons\HotPressed\Background"));
                    ApplyBrush(this._horizontalLineDownButton.HotPressed.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Buttons\HotPressed\Background"));
                }

                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\HotPressed\BorderColor"))
                {
                    this._verticalLineUpButton.HotPressed.Border = new Thickness(1);
                    this._verticalLineDownButton.HotPressed.Border = new Thickness(1);
                    this._horizontalLineUpButton.HotPressed.Border = new Thickness(1);
                    this._horizontalLineDownButton.HotPressed.Border = new Thickness(1);

                    Color clr = themeProxy.GetColor(scrollBarsPath + @"\Buttons\HotPressed\BorderColor");
                    this._verticalLineUpButton.HotPressed.BorderColor = clr;
                    this._verticalLineDownButton.HotPressed.BorderColor = clr;
                    this._horizontalLineUpButton.HotPressed.BorderColor = clr;
                    this._horizontalLineDownButton.HotPressed.BorderColor = clr;
                }

                var hotPressedArrowColor = Color.Empty;
                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\HotPressed\ArrowColor"))
                {
                    hotPressedArrowColor = themeProxy.GetColor(scrollBarsPath + @"\Buttons\HotPressed\ArrowColor");
                }


                // A Disabled sub-style is built only for the arrow buttons. The thumbs get no
                // Disabled sub-style in this method.
                this._verticalLineUpButton.Disabled = new Style();
                this._verticalLineDownButton.Disabled = new Style();
                this._horizontalLineUpButton.Disabled = new Style();
                this._horizontalLineDownButton.Disabled = new Style();

                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Disabled\Background"))
                {
                    ApplyBrush(this._verticalLineUpButton.Disabled.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Disabled\Background")));
                    ApplyBrush(this._verticalLineDownButton.Disabled.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Disabled\Background")));
                    ApplyBrush(this._horizontalLineUpButton.Disabled.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Disabled\Background"));
                    ApplyBrush(this._horizontalLineDownButton.Disabled.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Buttons\Disabled\Background"));
                }

                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Disabled\BorderColor"))
                {
                    this._verticalLineUpButton.Disabled.Border = new Thickness(1);
                    this._verticalLineDownButton.Disabled.Border = new Thickness(1);
                    this._horizontalLineUpButton.Disabled.Border = new Thickness(1);
                    this._horizontalLineDownButton.Disabled.Border = new Thickness(1);

                    Color clr = themeProxy.GetColor(scrollBarsPath + @"\Buttons\Disabled\BorderColor");
                    this._verticalLineUpButton.Disabled.BorderColor = clr;
                    this._verticalLineDownButton.Disabled.BorderColor = clr;
                    this._horizontalLineUpButton.Disabled.BorderColor = clr;
                    this._horizontalLineDownButton.Disabled.BorderColor = clr;
                }

                var disabledArrowColor = Color.Empty;
                if (themeProxy.HasValue(scrollBarsPath + @"\Buttons\Disabled\ArrowColor"))
                {
                    disabledArrowColor = themeProxy.GetColor(scrollBarsPath + @"\Buttons\Disabled\ArrowColor");
                }


                // Each glyph is taken from the theme image when present, otherwise from the
                // embedded resource named here. ApplyArrowStyle then recolors it once for each of
                // the four states.
                var arrowUpGlyph =
                    this.GetArrowGlyph(themeProxy, scrollBarsPath + @"\Buttons\ArrowUpGlyph", "ArrowUp.png");
                this.ApplyArrowStyle(this._verticalLineUpButton, arrowUpGlyph, arrowColor, hotArrowColor,
                    hotPressedArrowColor, disabledArrowColor);


                var arrowDownGlyph = this.GetArrowGlyph(themeProxy, scrollBarsPath + @"\Buttons\ArrowDownGlyph",
                    "ArrowDown.png");
                this.ApplyArrowStyle(this._verticalLineDownButton, arrowDownGlyph, arrowColor, hotArrowColor,
                    hotPressedArrowColor, disabledArrowColor);


                var arrowLeftGlyph = this.GetArrowGlyph(themeProxy, scrollBarsPath + @"\Buttons\ArrowLeftGlyph",
                    "ArrowLeft.png");
                // The left glyph goes on the horizontal line up button and the right glyph on the
                // line down button, mirroring the up/down pairing of the vertical buttons.
                this.ApplyArrowStyle(this._horizontalLineUpButton, arrowLeftGlyph, arrowColor, hotArrowColor,
                    hotPressedArrowColor, disabledArrowColor);


                var arrowRightGlyph = this.GetArrowGlyph(themeProxy, scrollBarsPath + @"\Buttons\ArrowRightGlyph",
                    "ArrowRight.png");
                this.ApplyArrowStyle(this._horizontalLineDownButton, arrowRightGlyph, arrowColor, hotArrowColor,
                    hotPressedArrowColor, disabledArrowColor);


                // Thumb styling repeats the button pattern for the default, Hot and HotPressed
                // states, with the vertical thumb's linear brush rotated by -90 degrees.
                if (themeProxy.HasValue(scrollBarsPath + @"\Thumb\Default\Background"))
                {
                    ApplyBrush(this._verticalThumb.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Thumb\Default\Background")));
                    ApplyBrush(this._horizontalThumb.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Thumb\Default\Background"));
                }

                if (themeProxy.HasValue(scrollBarsPath + @"\Thumb\Default\BorderColor"))
                {
                    this._verticalThumb.Border = new Thickness(1);
                    this._horizontalThumb.Border = new Thickness(1);

                    Color clr = themeProxy.GetColor(scrollBarsPath + @"\Thumb\Default\BorderColor");
                    this._verticalThumb.BorderColor = clr;
                    this._horizontalThumb.BorderColor = clr;
                }


                // These sub-styles are created unconditionally, so they exist even when the theme
                // supplies none of their keys.
                this._verticalThumb.Hot = new Style();
                this._horizontalThumb.Hot = new Style();

                if (themeProxy.HasValue(scrollBarsPath + @"\Thumb\Hot\Background"))
                {
                    ApplyBrush(this._verticalThumb.Hot.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Thumb\Hot\Background")));
                    ApplyBrush(this._horizontalThumb.Hot.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Thumb\Hot\Background"));
                }

                if (themeProxy.HasValue(scrollBarsPath + @"\Thumb\Hot\BorderColor"))
                {
                    this._verticalThumb.Hot.Border = new Thickness(1);
                    this._horizontalThumb.Hot.Border = new Thickness(1);

                    Color clr = themeProxy.GetColor(scrollBarsPath + @"\Thumb\Hot\BorderColor");
                    this._verticalThumb.Hot.BorderColor = clr;
                    this._horizontalThumb.Hot.BorderColor = clr;
                }


                this._verticalThumb.HotPressed = new Style();
                this._horizontalThumb.HotPressed = new Style();

                if (themeProxy.HasValue(scrollBarsPath + @"\Thumb\HotPressed\Background"))
                {
                    ApplyBrush(this._verticalThumb.HotPressed.BackBrushProvider,
                        this.OrthogonalizeThemeLinearBrush(
                            themeProxy.GetBrush(scrollBarsPath + @"\Thumb\HotPressed\Background")));
                    ApplyBrush(this._horizontalThumb.HotPressed.BackBrushProvider,
                        themeProxy.GetBrush(scrollBarsPath + @"\Thumb\HotPressed\Background"));
                }

                if (themeProxy.HasValue(scrollBarsPath + @"\Thumb\HotPressed\BorderColor"))
                {
                    this._verticalThumb.HotPressed.Border = new Thickness(1);
                    this._horizontalThumb.HotPressed.Border = new Thickness(1);

                    Color clr = themeProxy.GetColor(scrollBarsPath + @"\Thumb\HotPressed\BorderColor");
                    this._verticalThumb.HotPressed.BorderColor = clr;
                    this._horizontalThumb.HotPressed.BorderColor = clr;
                }
            }
        }

        /// <summary>
        /// Clean the ScrollBarElementStyles.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearScrollBarElementStyles()
        {
            // After clearing, ApplyScrollBarElementStyles assigns null styles to the element and
            // its parts. It then sizes the element from the system scroll bar metrics.
            this._verticalScrollBarElement = null;
            this._verticalLineUpButton = null;
            this._verticalPageUpButton = null;
            this._verticalThumb = null;
            this._verticalPageDownButton = null;
            this._verticalLineDownButton = null;

            this._horizontalScrollBarElement = null;
            this._horizontalLineUpButton = null;
            this._horizontalPageUpButton = null;
            this._horizontalThumb = null;
            this._horizontalPageDownButton = null;
            this._horizontalLineDownButton = null;
        }

        /// <summary>
        /// Applies the styles. Can clone the styles before applying them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ApplyScrollBarElementStyles(ScrollBarElement scrollBarElement, bool clone = true)
        {
            // A null element is ignored.
            if (scrollBarElement != null)
            {
                // Horizontal elements take the horizontal set and return early. Every other
                // Orientation value falls through to the vertical set.
                if (scrollBarElement.Orientation == Orientation.Horizontal)
                {
                    // With clone true, the element receives its own Clone results. With clone
                    // false, every element given this set holds the very Style instances stored in
                    // these fields.
                    if (clone)
                    {
                        scrollBarElement.Style = this._horizontalScrollBarElement?.Clone();
                        scrollBarElement.LineUpButton.Style = this._horizontalLineUpButton?.Clone();
                        scrollBarElement.PageUpButton.Style = this._horizontalPageUpButton?.Clone();
                        scrollBarElement.Thumb.Style = this._horizontalThumb?.Clone();
                        scrollBarElement.PageDownButton.Style = this._horizontalPageDownButton?.Clone();
                        scrollBarElement.LineDownButton.Style = this._horizontalLineDownButton?.Clone();
                    }
                    else
                    {
                        scrollBarElement.Style = this._horizontalScrollBarElement;
                        scrollBarElement.LineUpButton.Style = this._horizontalLineUpButton;
                        scrollBarElement.PageUpButton.Style = this._horizontalPageUpButton;
                        scrollBarElement.Thumb.Style = this._horizontalThumb;
                        scrollBarElement.PageDownButton.Style = this._horizontalPageDownButton;
                        scrollBarElement.LineDownButton.Style = this._horizontalLineDownButton;
                    }

                    // The element's height comes from the bar style, whose Height
                    // StoreScrollBarElementStyles took from the theme or the system default. When
                    // no style was stored, the system height is used directly.
                    scrollBarElement.Height = scrollBarElement.Style != null
                        ? scrollBarElement.Style.Height
                        : SystemInformation.HorizontalScrollBarHeight;

                    return;
                }

                if (clone)
                {
                    scrollBarElement.Style = this._verticalScrollBarElement?.Clone();
                    scrollBarElement.LineUpButton.Style = this._verticalLineUpButton?.Clone();
                    scrollBarElement.PageUpButton.Style = this._verticalPageUpButton?.Clone();
                    scrollBarElement.Thumb.Style = this._verticalThumb?.Clone();
                    scrollBarElement.PageDownButton.Style = this._verticalPageDownButton?.Clone();
                    scrollBarElement.LineDownButton.Style = this._verticalLineDownButton?.Clone();
                }
                else
                {
                    scrollBarElement.Style = this._verticalScrollBarElement;
                    scrollBarElement.LineUpButton.Style = this._verticalLineUpButton;
                    scrollBarElement.PageUpButton.Style = this._verticalPageUpButton;
                    scrollBarElement.Thumb.Style = this._verticalThumb;
                    scrollBarElement.PageDownButton.Style = this._verticalPageDownButton;
                    scrollBarElement.LineDownButton.Style = this._verticalLineDownButton;
                }

                // Vertical counterpart: the width comes from the bar style, or from the system
                // vertical scroll bar width when the style is null.
                scrollBarElement.Width = scrollBarElement.Style != null
                    ? scrollBarElement.Style.Width
                    : SystemInformation.VerticalScrollBarWidth;
            }
        }

        #region helper

        /// <summary>
        /// Builds a Thickness from four keys formed by appending Left, Top, Right and Bottom
        /// directly to path, with each missing side counted as 0. For example, if only path + "Top"
        /// is present with value 2, the result is Thickness(0, 2, 0, 0). When all four sides are 0,
        /// Thickness.Empty is returned rather than a zero Thickness.
        /// </summary>
        private Thickness GetThickness(C1ThemeProxy tp, string path)
        {
            int left = 0;
            int top = 0;
            int right = 0;
            int bottom = 0;

            if (tp.HasValue(path + "Left"))
            {
                left = tp.GetInt(path + "Left");
            }
            if (tp.HasValue(path + "Top"))
            {
                top = tp.GetInt(path + "Top");
            }
            if (tp.HasValue(path + "Right"))
            {
                right = tp.GetInt(path + "Right");
            }
            if (tp.HasValue(path + "Bottom"))
            {
                bottom = tp.GetInt(path + "Bottom");
            }

            if (left != 0 || right != 0 || top != 0 || bottom != 0)
            {
                return new Thickness(left, top, right, bottom);
            }

            return Thickness.Empty;
        }

        /// <summary>
        /// Translates a theme brush into BackgroundBrushProvider settings. Every property is reset
        /// first so nothing from a previous brush type lingers, such as InterpolationColors from a
        /// multicolor brush when a solid brush follows.
        /// </summary>
        private void ApplyBrush(BackgroundBrushProvider bbProvider, ThemeBrushBase themeBrushBase)
        {
            bbProvider.BackColor = Color.Transparent;
            bbProvider.GradientColor = Color.Transparent;
            bbProvider.GradientMode = GradientMode.None;
            bbProvider.InterpolationColors = null;
            bbProvider.Blend = null;
            bbProvider.Center = new Point(50, 50);
            bbProvider.GammaCorrection = true;

            // A solid brush only sets BackColor; the gradient mode stays None from the reset.
            if (themeBrushBase is ThemeSolidBrush)
            {
                bbProvider.BackColor = ((ThemeSolidBrush)themeBrushBase).Color;
            }
            else if (themeBrushBase is ThemeTwoColorLinearBrush)
            {
                var linear = (ThemeTwoColorLinearBrush)themeBrushBase;
                // Utils.AngleToGradientMode maps the theme angle to a gradient mode value, which
                // is cast through byte to GradientMode.
                bbProvider.GradientMode = (GradientMode)(byte)Utils.AngleToGradientMode(linear.Angle);
                bbProvider.GammaCorrection = linear.GammaCorrection;
                bbProvider.BackColor = linear.StartColor;
                bbProvider.GradientColor = linear.EndColor;
                bbProvider.Blend = linear.Blend;
            }
            else if (themeBrushBase is ThemeTwoColorRadialBrush)
            {
                // A radial brush uses Radial mode and takes its center from the brush in place of
                // the (50, 50) reset value. GammaCorrection stays at the reset value of true.
                var radial = (ThemeTwoColorRadialBrush)themeBrushBase;
                bbProvider.Center = radial.Center;
                bbProvider.GradientMode = GradientMode.Radial;
                bbProvider.BackColor = radial.CenterColor;
                bbProvider.GradientColor = radial.SurroundColor;
                bbProvider.Blend = radial.Blend;
            }
            else if (themeBrushBase is ThemeMultiColorLinearBrush)
            {
                // A multicolor brush supplies only InterpolationColors, so BackColor and
                // GradientColor stay transparent from the reset.
                var linear = (ThemeMultiColorLinearBrush)themeBrushBase;
                bbProvider.GradientMode = (GradientMode)(byte)Utils.AngleToGradientMode(linear.Angle);
                bbProvider.GammaCorrection = linear.GammaCorrection;
                bbProvider.InterpolationColors = linear.InterpolationColors;
            }
            else if (themeBrushBase is ThemeMultiColorRadialBrush)
            {
                var radial = (ThemeMultiColorRadialBrush)themeBrushBase;
                bbProvider.Center = radial.Center;
                bbProvider.GradientMode = GradientMode.Radial;
                bbProvider.InterpolationColors = radial.InterpolationColors;
            }
            else
            {
                // Any other type, null included, falls back to a plain white background.
                bbProvider.BackColor = Color.White;
            }
        }

        /// <summary>
        /// Only ThemeLinearBrush instances are changed: their Angle drops by 90 in place, so 0
        /// becomes -90. The same object is returned, and other brush types and null come back
        /// untouched.
        /// </summary>
        private ThemeBrushBase OrthogonalizeThemeLinearBrush(ThemeBrushBase themeBrushBase)
        {
            var themeLinearBrush = themeBrushBase as ThemeLinearBrush;
            if (themeLinearBrush != null)
            {
                themeLinearBrush.Angle -= 90;
            }

            return themeBrushBase;
        }

        /// <summary>
        /// Fills the default, Hot, HotPressed and Disabled states of one arrow button with the same
        /// glyph, recolored for each state and clipped and centered rather than scaled. All three
        /// state sub-styles must already be non-null.
        /// </summary>
        private void ApplyArrowStyle(Style buttonStyle, Image img, Color color, Color hotColor,
            Color hotPressedColor, Color disabledColor)
        {
            buttonStyle.BackImage = this.GetColoredArrow(img, color);
            buttonStyle.BackImageScaling = ImageScaling.Clip;
            buttonStyle.BackImageAlignment = ImageAlignment.CenterCenter;

            buttonStyle.Hot.BackImage = this.GetColoredArrow(img, hotColor);
            buttonStyle.Hot.BackImageScaling = ImageScaling.Clip;
            buttonStyle.Hot.BackImageAlignment = ImageAlignment.CenterCenter;

            buttonStyle.HotPressed.BackImage = this.GetColoredArrow(img, hotPressedColor);
            buttonStyle.HotPressed.BackImageScaling = ImageScaling.Clip;
            buttonStyle.HotPressed.BackImageAlignment = ImageAlignment.CenterCenter;

            buttonStyle.Disabled.BackImage = this.GetColoredArrow(img, disabledColor);
            buttonStyle.Disabled.BackImageScaling = ImageScaling.Clip;
            buttonStyle.Disabled.BackImageAlignment = ImageAlignment.CenterCenter;
        }

        /// <summary>
        /// A theme image at path takes precedence over the embedded resource.
        /// </summary>
        private Image GetArrowGlyph(C1ThemeProxy themeProxy, string path, string resource)
        {
            Image arrowGlyph = null;
            if (themeProxy.HasValue(path))
            {
                arrowGlyph = themeProxy.GetImage(path);
            }
            else
            {
                arrowGlyph = this.GetImageFromResource(resource);
            }

            return arrowGlyph;
        }

        /// <summary>
        /// Produces a new image whose opacity comes from the glyph and whose color is the RGB part
        /// of color. The mask drops color's own alpha, so even a transparent color yields visible
        /// pixels.
        /// </summary>
        private Image GetColoredArrow(Image img, Color color)
        {
            int[] imgScan = this.PrepareScan(img, img.Width, img.Height);
            int argb = color.ToArgb() & 0x00ffffff;

            return this.GenerateColoredGlyph(imgScan, argb, img.Size);
        }

        /// <summary>
        /// Renders the source into a 32bpp ARGB bitmap of size w by h and copies its pixels into an
        /// int array. Each pixel is then turned into an alpha value in the top byte.
        /// </summary>
        private int[] PrepareScan(Image srcImage, int w, int h)
        {
            int sz = w * h;
            int[] scan = new int[sz];
            // Drawing into a fresh ARGB bitmap lets LockBits read the pixels as Format32bppArgb
            // whatever the source's own pixel format is.
            Image srcImageCopy = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(srcImageCopy))
            {
                g.DrawImage(srcImage, 0, 0, w, h);
            }

            var data = ((Bitmap)srcImageCopy).LockBits(new Rectangle(0, 0, w, h),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // At four bytes per pixel the stride is exactly w*4, so one copy of w*h ints covers
            // the whole image.
            Marshal.Copy(data.Scan0, scan, 0, sz);
            ((Bitmap)srcImageCopy).UnlockBits(data);
            srcImageCopy.Dispose();

            // ~ inverts every channel and << 8 moves the inverted red byte into the top byte, so
            // only red decides the later alpha. For example, opaque black 0xFF000000 becomes
            // 0xFFFFFF00 (alpha 255), and opaque white 0xFFFFFFFF becomes 0 (alpha 0).
            for (int i = 0; i < sz; ++i)
            {
                scan[i] = ~scan[i] << 8;
            }

            return scan;
        }

        /// <summary>
        /// Keeps only the top byte produced by PrepareScan and ORs in the RGB value c. For example,
        /// 0xFFFFFF00 with c = 0x0000FF becomes 0xFF0000FF, an opaque blue pixel. The array is
        /// changed in place, then written into a new bitmap owned by the caller.
        /// </summary>
        private Image GenerateColoredGlyph(int[] scan, int c, Size sz)
        {
            int sz2 = sz.Width * sz.Height;
            for (int i = 0; i < sz2; i++)
            {
                scan[i] = scan[i] & unchecked((int)0xff000000) | c;
            }

            // The stride again equals width*4, so the flat array maps row by row onto the bitmap.
            Image dstImage = new Bitmap(sz.Width, sz.Height, PixelFormat.Format32bppArgb);
            var d = ((Bitmap)dstImage).LockBits(new Rectangle(0, 0, sz.Width, sz.Height),
                ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(scan, 0, d.Scan0, sz2);
            ((Bitmap)dstImage).UnlockBits(d);

            return dstImage;
        }

        /// <summary>
        /// Loads the embedded image whose manifest name is found by GetFullResourceName and returns
        /// a Bitmap copied from it.
        /// </summary>
        private Image GetImageFromResource(string resourceName)
        {
            var path = this.GetFullResourceName(resourceName);

            Image img;

            // The stream is disposed once the image has been copied into a bitmap that does not depend on it.
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(path))
            using (Image tmp = Image.FromStream(s))
            {
                img = new Bitmap(tmp);
            }

            return img;
        }

        /// <summary>
        /// Returns the first manifest resource name in this assembly ending in "." plus
        /// resourceName, ignoring case. For example, "ArrowUp.png" matches
        /// Some.Namespace.ArrowUp.png but not SomeArrowUp.png. An empty string is returned when no
        /// name matches.
        /// </summary>
        private string GetFullResourceName(string resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();

            resourceName = "." + resourceName;
            string[] names = assembly.GetManifestResourceNames();
            string path = string.Empty;

            for (int i = 0; i < names.Length; ++i)
            {
                path = names[i];
                if (path.EndsWith(resourceName, StringComparison.OrdinalIgnoreCase))
                {
                    return path;
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
