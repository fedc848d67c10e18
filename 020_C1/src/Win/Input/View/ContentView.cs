using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Input.View
{
	/// <summary>
	/// Shows a text and an optional icon, placed by their alignments and the text-image relation.
	/// </summary>
	internal class ContentView : InputPanel, IContentView
	{
		private C1Icon _icon;
		private string _text = string.Empty;
		private bool _autoSize;

		public ContentView()
		{
		}

		public C1Icon Icon
		{
			get { return _icon; }
			set
			{
				_icon = value;
				Invalidate();
			}
		}

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value ?? string.Empty;
				// Only in auto-size mode does the text change the view's size. Otherwise a repaint
				// is enough.
				if (_autoSize)
					SetDirty(true, true);
				Invalidate();
			}
		}

		public StringTrimming Trimming { get; set; } = StringTrimming.EllipsisCharacter;

		public HotkeyPrefix HotkeyPrefix { get; set; } = HotkeyPrefix.Show;

		public TextImageRelation TextImageRelation { get; set; } = TextImageRelation.Overlay;

		public ContentAlignment TextAlign { get; set; } = ContentAlignment.TopLeft;

		public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleCenter;

		public void SetAutoSize(bool autoSize)
		{
			_autoSize = autoSize;
			// A new layout is needed so Width and Height follow the content.
			SetDirty(true, true);
		}

		public override void Layout(Graphics g)
		{
			base.Layout(g);
			if (_autoSize && Style != null)
			{
				var size = MeasureContent(g);
				var padding = Style.Padding;
				var border = Style.Border;
				// Example: content 40×16, padding 2 on each side and border 1 on each side give
				// 46×22.
				Width = size.Width + padding.Left + padding.Right + border.Left + border.Right;
				Height = size.Height + padding.Top + padding.Bottom + border.Top + border.Bottom;
			}
		}

		internal Size MeasureContent(Graphics g)
		{
			var font = Style?.Font ?? Control.DefaultFont;
			// An empty text is measured as a space, so an auto-sized view keeps one line's height
			// instead of collapsing to zero.
			var textSize = TextRenderer.MeasureText(g, _text.Length == 0 ? " " : _text, font, Size.Empty, TextFormatFlags.NoPadding);
			if (_icon == null)
				return textSize;
			var iconSize = _icon.Size;
			switch (TextImageRelation)
			{
				case TextImageRelation.ImageBeforeText:
				case TextImageRelation.TextBeforeImage:
					// Side-by-side relations add the widths and take the taller height, e.g. text
					// 50×16 and icon 16×16 give 66×16.
					return new Size(textSize.Width + iconSize.Width, System.Math.Max(textSize.Height, iconSize.Height));
				case TextImageRelation.ImageAboveText:
				case TextImageRelation.TextAboveImage:
					return new Size(System.Math.Max(textSize.Width, iconSize.Width), textSize.Height + iconSize.Height);
				default:
					// Overlay and any other relation share one area, so each dimension is the
					// larger of the two.
					return new Size(System.Math.Max(textSize.Width, iconSize.Width), System.Math.Max(textSize.Height, iconSize.Height));
			}
		}

		public override void RenderContent(Graphics g, Rectangle r)
		{
			base.RenderContent(g, r);
			var style = Style;
			var font = style?.Font ?? Control.DefaultFont;
			var color = style != null && !style.ForeColor.IsEmpty ? style.ForeColor : SystemColors.ControlText;
			var textRect = r;
			if (_icon != null)
			{
				var iconSize = _icon.Size;
				// The icon is first placed by ImageAlign. A side relation then pins it to one edge
				// on that axis and keeps the alignment on the other, and the text gets the rest of
				// the rectangle.
				var iconRect = Align(r, iconSize, ImageAlign);
				switch (TextImageRelation)
				{
					case TextImageRelation.ImageBeforeText:
						iconRect.X = r.X;
						textRect = new Rectangle(r.X + iconSize.Width, r.Y, r.Width - iconSize.Width, r.Height);
						break;
					case TextImageRelation.TextBeforeImage:
						iconRect.X = r.Right - iconSize.Width;
						textRect = new Rectangle(r.X, r.Y, r.Width - iconSize.Width, r.Height);
						break;
					case TextImageRelation.ImageAboveText:
						iconRect.Y = r.Y;
						textRect = new Rectangle(r.X, r.Y + iconSize.Height, r.Width, r.Height - iconSize.Height);
						break;
					case TextImageRelation.TextAboveImage:
						iconRect.Y = r.Bottom - iconSize.Height;
						textRect = new Rectangle(r.X, r.Y, r.Width, r.Height - iconSize.Height);
						break;
				}
				// When no renderer or image is produced, only the text is drawn.
				var image = IconRenderer.CreateRenderer(_icon, 96)?.GetImage();
				if (image != null)
					g.DrawImage(image, iconRect);
			}
			TextRenderer.DrawText(g, _text, font, textRect, color, GetFlags());
		}

		private TextFormatFlags GetFlags()
		{
			// WordBreak wraps the text within the text rectangle.
			var flags = TextFormatFlags.NoPadding | TextFormatFlags.WordBreak;
			if (HotkeyPrefix == HotkeyPrefix.None)
				flags |= TextFormatFlags.NoPrefix;
			else if (HotkeyPrefix == HotkeyPrefix.Hide)
				flags |= TextFormatFlags.HidePrefix;
			if (Trimming != StringTrimming.None)
				flags |= TextFormatFlags.EndEllipsis;
			// TopLeft adds no flag because Left and Top are the zero defaults of TextFormatFlags.
			switch (TextAlign)
			{
				case ContentAlignment.TopCenter: flags |= TextFormatFlags.HorizontalCenter; break;
				case ContentAlignment.TopRight: flags |= TextFormatFlags.Right; break;
				case ContentAlignment.MiddleLeft: flags |= TextFormatFlags.VerticalCenter; break;
				case ContentAlignment.MiddleCenter: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter; break;
				case ContentAlignment.MiddleRight: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right; break;
				case ContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom; break;
				case ContentAlignment.BottomCenter: flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
				case ContentAlignment.BottomRight: flags |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
			}
			return flags;
		}

		private static Rectangle Align(Rectangle r, Size size, ContentAlignment alignment)
		{
			int x = r.X, y = r.Y;
			// ContentAlignment values are single bits, so masking with the three values of a
			// column tests the column. Example: MiddleCenter of a 16×16 icon in 100×20 gives
			// offsets 42 and 2.
			if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				x += (r.Width - size.Width) / 2;
			else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				x = r.Right - size.Width;
			if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
				y += (r.Height - size.Height) / 2;
			else if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
				y = r.Bottom - size.Height;
			return new Rectangle(new Point(x, y), size);
		}
	}
}
