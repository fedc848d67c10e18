using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// Draw <see cref="C1FontIcon"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FontIconRenderer : IconRenderer
    {
        private Font _font;
        private TextFormatFlags _textFormatFlags;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontIconRenderer"/> class.
        /// </summary>
        /// <param name="icon"><see cref="C1FontIcon"/> to be rendered.</param>
        /// <param name="deviceDpi">Display dpi for which the icon should be renderer.</param>
        public FontIconRenderer(C1FontIcon icon, int deviceDpi) : base(icon, deviceDpi)
        {
        }

        /// <summary>
        /// Gets icon for rendering.
        /// </summary>
        private C1FontIcon FontIcon => Icon as C1FontIcon;

        /// <inheritdoc/>
        public override Size Size
        {
            get
            {
                var size = base.Size;
                if (!size.IsEmpty)
                {
                    return size;
                }

                // With no explicit size, the size is the measured size of the text, using the same
                // flags as drawing.
                if (!string.IsNullOrEmpty(Text) && Font != null)
                {
                    return TextRenderer.MeasureText(Text, Font, Size.Empty, TextFormatFlags);
                }

                return Size.Empty;
            }

            set
            {
                base.Size = value;
            }
        }

        /// <summary>
        /// Gets text that should be rendered.
        /// </summary>
        public string Text => FontIcon?.Text;

        /// <summary>
        /// Gets/Sets font that should be used to render <see cref="Text"/>.
        /// </summary>
        public Font Font
        {
            get
            {
                var icon = FontIcon;
                if (icon == null)
                {
                    return null;
                }

                // The icon's own font takes precedence, and a font set on the renderer is used
                // only when the icon has none.
                var icFont = icon.Font;
                if (icFont != null)
                {
                    return icFont;
                }
                if (_font != null)
                {
                    return _font;
                }

                return null;
            }
            set
            {
                // This compares against the effective font, so assigning the icon's font, when the
                // icon has one, changes nothing.
                if (Font != value)
                {
                    _font = value;
                    ResetCache();
                }
            }
        }

        /// <summary>
        /// Specifies information about text layout and formatting (see <see cref="TextFormatFlags"/>).
        /// </summary>
        public TextFormatFlags TextFormatFlags
        {
            get { return _textFormatFlags; }
            set
            {
                if (TextFormatFlags != value)
                {
                    _textFormatFlags = value;
                    ResetCache();
                }
            }
        }

        /// <inheritdoc/>
        public override Image GetImage()
        {
            var size = ScaledSize;
            var result = CachedImage;
            if (result != null)
            {
                return result;
            }

            var width = size.Width;
            var height = size.Height;
            // Null is returned, not cached, for an empty size, empty text or no font, so each
            // later call checks again.
            if (width <= 0 || height <= 0)
            {
                return null;
            }

            var text = Text;
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            var font = Font;
            if (font == null)
            {
                return null;
            }

            result = new Bitmap(width, height);
            using (var g = Graphics.FromImage(result))
            {
                Color color = Color;
                // Text is drawn into the full bitmap with the same format flags used for
                // measuring.
                TextRenderer.DrawText(g, text, font, new Rectangle(new Point(0, 0), result.Size), color,
                    TextFormatFlags);
            }

            CachedImage = result;
            return result;
        }
    }
}
