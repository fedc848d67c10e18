/*
 * Styles the scroll bars of ThemedScrollBarPanel instances from a theme. ApplyScrollBarsTheme
 * reads brushes and colours under the "C1ExpressionEditor\ScrollBars" root through C1ThemeProxy.
 * From them it builds template Framework.Style objects for the track, line buttons and thumb in
 * default, hot and hot-pressed states. It then gives clones of these templates to both bars of
 * every panel, along with tinted arrow images. Each Get helper prefixes the root to a relative
 * path and returns a fixed fallback when the theme has no value there. Without a proxy nothing is
 * changed.
 */
using C1.Win.Themes.Shared;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace C1.Win.ExpressionEditor.UI
{
    internal class ScrollBarThemeLoader
    {
        private C1ThemeProxy _themeProxy;
        /// <summary>
        /// Root key placed in front of every relative theme path read below.
        /// </summary>
        private string _root = "C1ExpressionEditor\\ScrollBars";

        public ScrollBarThemeLoader(C1ThemeProxy themeProxy)
        {
            _themeProxy = themeProxy;
        }

        public bool HasProxy
        {
            get { return _themeProxy != null; }
        }

        public void ApplyScrollBarsTheme(ThemedScrollBarPanel[] panels)
        {
            if (this.HasProxy)
            {
                Framework.Style trackStyle = new Framework.Style();
                // One track background serves both the page-up and page-down areas of each bar.
                _themeProxy.ApplyBrush((Framework.BackgroundBrushProvider)trackStyle.BackBrushProvider, _root + "\\TrackBackground");

                Framework.Style buttonStyle = this.GetStyle("\\Buttons\\Default");
                Framework.Style buttonHotStyle = this.GetStyle("\\Buttons\\Hot");
                Framework.Style buttonHotPressedStyle = this.GetStyle("\\Buttons\\HotPressed");

                Framework.Style thumbStyle = this.GetStyle("\\Thumb\\Default");
                Framework.Style thumbHotStyle = this.GetStyle("\\Thumb\\Hot");
                Framework.Style thumbHotPressedStyle = this.GetStyle("\\Thumb\\HotPressed");

                // Read from the default button state only, so all four arrows use one colour in
                // every state; it falls back to Transparent when the theme lacks it.
                Color arrowColor = this.GetColor("\\Buttons\\Default\\ArrowColor");

                Framework.Style arrowStyle = new Framework.Style();
                arrowStyle.BackImageAlignment = Framework.ImageAlignment.CenterCenter;
                arrowStyle.BackImageScaling = Framework.ImageScaling.Scale;

                // The arrow images are made once, and the same Image objects go to every panel.
                var imgWorker = new ImageWorkerService();
                Image upImage = imgWorker.GetColoredImage("ArrowUp", arrowColor);
                Image downImage = imgWorker.GetColoredImage("ArrowDown", arrowColor);
                Image leftImage = imgWorker.GetColoredImage("ArrowLeft", arrowColor);
                Image rightImage = imgWorker.GetColoredImage("ArrowRight", arrowColor);

                foreach (ThemedScrollBarPanel panel in panels)
                {
                    var hxb = panel.ScrollBarHorizontal;

                    // Each element gets its own Clone() of a template rather than the template
                    // instance itself.
                    hxb.PageDownButton.Style = trackStyle.Clone();
                    hxb.PageUpButton.Style = trackStyle.Clone();

                    hxb.LineDownButton.Style = buttonStyle.Clone();
                    // Hot and HotPressed are set on the style just assigned; setting them before
                    // that assignment would put them on the style being replaced.
                    hxb.LineDownButton.Style.Hot = buttonHotStyle.Clone();
                    hxb.LineDownButton.Style.HotPressed = buttonHotPressedStyle.Clone();

                    hxb.LineUpButton.Style = buttonStyle.Clone();
                    hxb.LineUpButton.Style.Hot = buttonHotStyle.Clone();
                    hxb.LineUpButton.Style.HotPressed = buttonHotPressedStyle.Clone();

                    hxb.Thumb.Style = thumbStyle.Clone();
                    hxb.Thumb.Style.Hot = thumbHotStyle.Clone();
                    hxb.Thumb.Style.HotPressed = thumbHotPressedStyle.Clone();

                    // The vertical bar gets exactly the same set of styles as the horizontal one.
                    var vxb = panel.ScrollBarVertical;

                    vxb.PageDownButton.Style = trackStyle.Clone();
                    vxb.PageUpButton.Style = trackStyle.Clone();

                    vxb.LineDownButton.Style = buttonStyle.Clone();
                    vxb.LineDownButton.Style.Hot = buttonHotStyle.Clone();
                    vxb.LineDownButton.Style.HotPressed = buttonHotPressedStyle.Clone();

                    vxb.LineUpButton.Style = buttonStyle.Clone();
                    vxb.LineUpButton.Style.Hot = buttonHotStyle.Clone();
                    vxb.LineUpButton.Style.HotPressed = buttonHotPressedStyle.Clone();

                    vxb.Thumb.Style = thumbStyle.Clone();
                    vxb.Thumb.Style.Hot = thumbHotStyle.Clone();
                    vxb.Thumb.Style.HotPressed = thumbHotPressedStyle.Clone();

                    this.SetArrow(panel.ArrowUp, arrowStyle, upImage);
                    this.SetArrow(panel.ArrowDown, arrowStyle, downImage);
                    this.SetArrow(panel.ArrowLeft, arrowStyle, leftImage);
                    this.SetArrow(panel.ArrowRight, arrowStyle, rightImage);
                }
            }
        }

        /// <summary>
        /// Gives the element a clone of the shared arrow style, with the image as its background,
        /// and sizes the element to that image.
        /// </summary>
        private void SetArrow(Framework.ImageElement element, Framework.Style style, Image img)
        {
            element.Style = style.Clone();
            element.Style.BackImage = img;
            element.Size = element.Style.BackImage.Size;
        }

        /// <summary>
        /// Builds one state's style. For "\Buttons\Hot", the brush comes from
        /// "C1ExpressionEditor\ScrollBars\Buttons\Hot\Background" and the border colour from
        /// "…\Buttons\Hot\BorderColor". The border is a fixed 1 pixel, with stretch alignment on
        /// both axes.
        /// </summary>
        private Framework.Style GetStyle(string path)
        {
            Framework.Style style = new Framework.Style();
            _themeProxy.ApplyBrush((Framework.BackgroundBrushProvider)style.BackBrushProvider, _root + path + "\\Background");
            style.BorderColor = this.GetColor(path + "\\BorderColor");
            style.Border = new Framework.Thickness(1);
            style.HorizontalAlignment = Framework.Alignment.Stretch;
            style.VerticalAlignment = Framework.Alignment.Stretch;
            return style;
        }

        private HorizontalAlignment GetHorizontalAlignment(string path)
        {
            path = _root + path;

            if (_themeProxy.HasValue(path))
            {
                // A missing key yields Left; otherwise GetEnum is also given Left as its default.
                return _themeProxy.GetEnum<HorizontalAlignment>(path, HorizontalAlignment.Left);
            }

            return HorizontalAlignment.Left;
        }

        private VerticalAlignment GetVerticalAlignment(string path)
        {
            path = _root + path;

            if (_themeProxy.HasValue(path))
            {
                // A missing key yields Center; otherwise GetEnum is also given Center as its
                // default.
                return _themeProxy.GetEnum<VerticalAlignment>(path, VerticalAlignment.Center);
            }

            return VerticalAlignment.Center;
        }

        private Font GetFont(string path)
        {
            path = _root + path;

            if (_themeProxy.HasValue(path))
            {
                return _themeProxy.GetFont(path);
            }

            // Without a theme font, the font of the default Framework style is used.
            return Framework.Style.DefaultStyle.Font;
        }

        private bool GetBool(string path)
        {
            path = _root + path;

            // Short-circuits to false when the key is missing, so GetBool is only called for keys
            // that exist.
            return _themeProxy.HasValue(path) && _themeProxy.GetBool(path);
        }

        private Color GetColor(string path)
        {
            path = _root + path;

            if (_themeProxy.HasValue(path))
            {
                return _themeProxy.GetColor(path);
            }

            // An absent colour becomes Transparent rather than an error.
            return Color.Transparent;
        }

        private int GetInt(string path)
        {
            path = _root + path;

            if (_themeProxy.HasValue(path))
            {
                return _themeProxy.GetInt(path);
            }

            // An absent integer reads as 0.
            return 0;
        }
    }
}
