using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework.Html;
using System.Web;

namespace C1.Framework
{
	/// <summary>
	/// Represents a font icon element.
	/// </summary>
	public class FontIconElement : IconElement
	{
		/// <summary>
		/// Create a new instance of the <see cref="FontIconElement"/> class.
		/// </summary>
		public FontIconElement()
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="FontIconElement"/> class with the specified <paramref name="icon"/>.
		/// </summary>
		/// <param name="icon"></param>
		public FontIconElement(C1FontIcon icon) :
			base(icon)
		{
		}

		/// <summary>
		/// Create a new instance of the <see cref="FontIconElement"/> class with the specified <paramref name="icon"/> and <paramref name="style"/>.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="style"></param>
		public FontIconElement(C1FontIcon icon, Style style) :
			base(icon, style)
		{
		}

		/// <summary>
		/// Create the element's UI.
		/// </summary>
		protected override void InitializeUI()
		{
			// Nothing to prebuild, because glyphs are drawn straight with TextRenderer on every
			// render.
			SetIconDirty(false);
		}

		/// <summary>
		/// Gets or sets the specified character of the font.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				// Null is stored as empty, so Text never returns null once set.
				if (value == null) { value = string.Empty; }
				if (this._text != value)
				{
					this._text = value;
					// With AutoSize the measured size may change, so a full layout is requested
					// rather than a repaint.
					if (AutoSize)
					{
						SetDirty();
					}
					else if (IsVisible)
					{
						Invalidate();
					}
				}
			}
		}

		private string _text;

		/// <summary>
		/// Gets or sets the <see cref="System.Drawing.Font"/> that provides the icon image.
		/// </summary>
		[DefaultValue(null)]
		public Font Font
		{
			get
			{
				return this.Style.Font;
			}
			set
			{
				if (this.Style.Font != value)
				{
					this.Style.Font = value;
					SetIconDirty();
				}
			}
		}

		/// <summary>
		/// Gets a boolean value that determines whether the element is rasterized.
		/// </summary>
		protected override bool ShouldRasterize
		{
			get
			{
				// Glyphs are drawn as text rather than through the image cache, so GetImage is
				// never used for font icons.
				return false;
			}
		}

		/// <summary>
		/// Gets a boolean value that determines whether the element is resized.
		/// </summary>
		protected override bool ShouldResize
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Called when a property of the specified icon has changed.
		/// </summary>
		/// <param name="icon"></param>
		/// <param name="e"></param>
		protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
		{
			base.OnIconChanged(icon, e);
			var icn = icon as C1FontIcon;
			// Text and Font go through their setters, which mark the element dirty only when the
			// values differ.
			this.Text = icn.Text;
			this.Font = icn.Font;
		}

		/// <summary>
		/// Generates the content.
		/// </summary>
		/// <returns>The string that represents the content of the element.</returns>
		public override string ToString()
		{
			return string.Format("{0}: [{1}]", this.GetType(), this.GetDisplayValue());
		}

		/// <summary>
		/// Renders the icon for this element.
		/// </summary>
		/// <param name="s"></param>
		/// <param name="g"></param>
		/// <param name="r"></param>
		protected override void RenderIcon(Style s, Graphics g, Rectangle r)
		{
			// Text may hold an HTML entity, so it is decoded before drawing; for example "&amp;"
			// draws as "&".
			var text = this.GetDisplayValue();

			if (text != null && text.Length > 0)
			{
				var f = GetFont(this);
				// Uses the non-inherited color, unlike the cache check in RenderContent.
				TextRenderer.DrawText(g, text, f, r, GetForeColor(this, false), s.TFormatFlags);
			}
		}

		/// <summary>
		/// Returns the html decoded character.
		/// </summary>
		/// <returns></returns>
		private string GetDisplayValue()
		{
			return HttpUtility.HtmlDecode(this.Text);
		}
	}
}
