/*
 * Keeps a case-insensitive table of named Style objects and a separate base style, and uses their
 * attributes to measure and paint cell content. Render draws in layers: the background fill, then
 * the outer margins, the border and an optional background image, then padding and finally the
 * content (image plus text, or a sparkline). GetWidth and GetHeight apply the same insets and
 * Display/AlignImage rules, so measured sizes match the drawn layout. Text goes through
 * TextRenderer (GDI) or Graphics.DrawString (GDI+), as GetUseTextRenderer decides. The GDI+ path
 * reuses one StringFormat that UpdateStringFormat, ApplyRotation and SetFormatFlag rewrite on
 * every call.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace C1.Win.FlexGrid.Util.Styles
{
	/// <summary>
	/// Dispose releases only _format. The static brushes and the Style objects are left alone.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class StyleContext : IDisposable
	{
		/// <summary>
		/// Exposed only through DefaultFont. Measuring and rendering here read each style's "Font"
		/// attribute instead.
		/// </summary>
		Font _defaultFont = Control.DefaultFont;

		public StyleContext()
		{
			// Init copies the template, so the shared StringFormat.GenericDefault instance itself
			// is never changed by later flag updates.
			Init(StringFormat.GenericDefault);
		}
        ~StyleContext()
        {
            // The finalizer passes false, so _format is not touched from the finalizer thread.
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        bool _disposed;
        /// <summary>
        /// _disposed makes repeated calls no-ops. Once it is set, UpdateStringFormat and
        /// SetFormatFlag also return without touching _format.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing && _format != null)
                _format.Dispose();
            _disposed = true;
        }
		internal StyleContext(StringFormat fmt)
		{
			// Lets internal callers start from a template format other than GenericDefault.
			Init(fmt);
		}

		/// <summary>
		/// Resets the whole context: a fresh format copy, tab stops, an empty style table and a new
		/// base style. Calling it again discards every style added before.
		/// </summary>
		internal void Init(StringFormat fmt)
		{
			_format = new StringFormat(fmt);
			// No offset before the first stop, then eight tab stops 40 units apart, so tabs inside
			// cell text line up in columns.
			_format.SetTabStops(0, new float[]{40, 40, 40, 40, 40, 40, 40, 40});
			// Names compare case-insensitively with the invariant culture, so "Normal" and
			// "normal" are the same key in AddStyle, RenameStyle and HasStyle.
			_styles = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			// The base style is created with no parent and is never put into _styles, so Clear and
			// RemoveStyle cannot remove it.
			_baseStyle = new Style(this, "Base", null);
			SetBaseAttributes();
		}

		internal bool UseTextRenderer
		{
			get { return _useTextRenderer; }
			// Only a real change raises StyleChanged. The null style in the event marks a
			// context-wide change, as RemoveStyle and Clear also send.
			set
			{
				if (value != _useTextRenderer)
				{
					_useTextRenderer = value;
					NotifyChange(null);
				}
			}
		}

		/// <summary>
		/// Render compares BackColor with this brush by reference. A style whose BackColor is this
		/// exact instance gets no background fill.
		/// </summary>
		internal void SetSkipBrush(Brush brush)
		{
			_skipBrush = brush;
		}
		internal Brush GetSkipBrush()
		{
			return _skipBrush;
		}

		internal Style _baseStyle;
		internal Hashtable _styles;
		internal StringFormat _format;
		bool _rtl;
        internal bool _useTextRenderer;
		internal Brush _skipBrush;

		// shadow effect for raised text...
		internal static SolidBrush _shadowBrush = new SolidBrush(Color.FromArgb(90, Color.Black));
		/// <summary>
		/// Both brushes are 90/255 alpha. RenderString draws the black one offset one pixel
		/// down-right for Raised text, and this white one one pixel up-left for any other non-flat
		/// effect, before drawing the text itself.
		/// </summary>
		internal static SolidBrush _lightBrush = new SolidBrush(Color.FromArgb(90, Color.White));
		/// <summary>
		/// GetUseTextRenderer sends any string holding one of these characters to TextRenderer,
		/// whatever UseTextRenderer or the text direction say.
		/// </summary>
		private static char[] _unsupportedChars = new char[] {  '\u200D',  // Zero-width Joiner
																'\uE0D0',  // Cell merge character
																'\uF154' }; // Non-breaking space used as cell-merging place holder

		#region base style attributes

		/// <summary>
		/// Writes straight into the base style's attribute table without raising StyleChanged. The
		/// casts in this class's GetAttribute calls must match the types stored here. For example,
		/// "Spacing" is a boxed int read back as (int), and colors are stored as Brush objects.
		/// </summary>
		internal void SetBaseAttributes()
		{
			Hashtable atts = _baseStyle._atts;
			// Colors are stored as brushes. RenderString's TextRenderer path casts ForeColor and
			// SearchBackColor to SolidBrush, so styles drawn that way need solid brushes there.
			atts["BackColor"] = SystemBrushes.Window;
			atts["ForeColor"] = SystemBrushes.WindowText;
			atts["SearchBackColor"] = Brushes.Yellow;
			atts["Opaque"] = true;
			atts["Trimming"] = StringTrimming.None;
			atts["Wrap"] = true;
			atts["Margins"] = new Margins(0, 0, 0, 0);
			atts["Padding"] = new Margins(0, 0, 0, 0);
			atts["Border"] = new Border();
			atts["AlignHorz"] = AlignHorzEnum.General;
			atts["AlignVert"] = AlignVertEnum.Top;
			atts["TextEffect"] = TextEffectEnum.Flat;
			atts["AlignImage"] = AlignImageEnum.LeftCenter;
			atts["Spacing"] = 2;
			atts["Display"] = DisplayEnum.Stack;
			atts["Direction"] = TextDirEnum.Normal;
			atts["BackImage"] = (Image)null;
			atts["BackImageLayout"] = AlignImageEnum.Hide;
		}

		#endregion

		internal Font DefaultFont
		{
			get 
			{
				return _defaultFont;
			}
			set 
			{
				_defaultFont = value;
			}
		}

		/// <summary>
		/// Handlers receive the changed style, or null for changes that affect the whole context.
		/// </summary>
		internal event StyleEventHandler StyleChanged;
		internal void OnStyleChanged(StyleEventArgs e)
		{
			if (StyleChanged != null)
			{
				StyleChanged(this, e);
			}
		}
		internal void NotifyChange(Style s)
		{
			StyleEventArgs e = new StyleEventArgs(s);
			OnStyleChanged(e);
		}

		/// <summary>
		/// A null name gets a generated unique name. A name already in use (case-insensitively)
		/// makes Hashtable.Add throw, and nothing is added. Adding does not raise StyleChanged.
		/// </summary>
		internal Style AddStyle(string name, Style parent)
		{
			if (name == null)
				name = CreateUniqueStyleName();
			Style s = new Style(this, name, parent);
			_styles.Add(name, s);
			return s;
		}
		/// <summary>
		/// The parent is looked up first, so an unknown parent name throws from GetStyle before any
		/// style is created.
		/// </summary>
		internal Style AddStyle(string name, string parent)
		{
			return AddStyle(name, GetStyle(parent));
		}
		internal Style AddStyle(string name)
		{
			return AddStyle(name, (Style)null);
		}
		/// <summary>
		/// Creates an anonymous style with a generated name and no parent.
		/// </summary>
		public Style AddStyle()
		{
			return AddStyle(null, (Style)null);
		}

		/// <summary>
		/// An unknown name throws from GetStyle.
		/// </summary>
		public void RemoveStyle(string name)
		{
			RemoveStyle(GetStyle(name));
		}

		/// <summary>
		/// Children of the removed style are re-parented to its own parent before it leaves the
		/// table, so chains stay linked. Example: with C→B→A, removing B makes C's parent A. If B
		/// had no parent, C ends up with none.
		/// </summary>
		public void RemoveStyle(Style s)
		{
			Style p = s.GetParent();
			foreach (Style ss in GetStyles())
			{
				if (ss.GetParent() == s)
				{
					ss.SetParent(p);
				}
			}
			_styles.Remove(s.GetName());
			NotifyChange(null);
		}

		/// <summary>
		/// Fails only when a different style already owns newName. Renaming to its own name, or
		/// changing only the letter case, succeeds because the lookup returns s itself. No
		/// StyleChanged is raised.
		/// </summary>
		internal bool RenameStyle(Style s, string newName)
		{
			Style ss = (Style)_styles[newName];
			if (ss != null && ss != s)
			{
				return false;
			}

			// Must run while s still carries its old name, because the removal is keyed by
			// GetName().
			_styles.Remove(s.GetName());

			s._name = newName;
			_styles.Add(newName, s);

			return true;
		}

		/// <summary>
		/// Removes every named style but keeps the base style.
		/// </summary>
		internal void Clear()
		{
			_styles.Clear();
			NotifyChange(null);
		}

		internal int Count()
		{
			return _styles.Count;
		}

		internal Style GetBaseStyle()
		{
			return _baseStyle;
		}

		/// <summary>
		/// Throws ArgumentException, with the name as parameter name, when the style is missing. A
		/// null name throws from the Hashtable lookup itself. Use HasStyle to test first.
		/// </summary>
		internal Style GetStyle(string name)
		{
			if ((Style)_styles[name] == null)
				throw new ArgumentException(RuntimeStrings.Errors.StyleNotDefined, name);
			return (Style)_styles[name];
		}

		internal bool HasStyle(string name)
		{
			return _styles.Contains(name);
		}

		internal ICollection GetStyles() 
		{ 
			return _styles.Values; 
		}

		/// <summary>
		/// When set, mirrors left and right margins, image alignment, and text alignment and
		/// reading direction in every layout method here.
		/// </summary>
		internal bool Rtl
		{
			get { return _rtl; }
			set { _rtl = value; }
		}

		/// <summary>
		/// flags choose the layers to draw: background, border, content. drawTopEdge is passed on
		/// to Border.Render.
		/// </summary>
		internal void Render(Style s, Graphics g, Rectangle r, string str, string search, int startSearchIndex, Image img, RenderFlags flags, Sparkline sparkline, bool drawTopEdge = false)
		{
			// The fill covers the whole cell before margins are removed, so the margins show the
			// back color.
			if ((flags & RenderFlags.Background) != 0 && (bool)s.GetAttribute("Opaque"))
			{
				Brush b = (Brush)s.GetAttribute("BackColor");
				if (b != _skipBrush)
				{
					g.FillRectangle(b, r);
				}
			}
			Margins m = (Margins)s.GetAttribute("Margins");
			// Margins come off first, so the border is drawn inside the margin and not at the cell
			// edge.
			r = InnerRect(r, m, _rtl);
			Border border = (Border)s.GetAttribute("Border");
			if ((flags & RenderFlags.Border) != 0)
			{
				border.Render(g, r, _rtl, drawTopEdge);
			}
			r = border.InnerRect(r, _rtl);
			// Also runs when the style requested a background image through DrawBackImage. That
			// request is cleared afterwards, so it applies to a single render.
			if (((flags & RenderFlags.Background) != 0) || s.DrawBackImage)
			{
				AlignImageEnum ai = (AlignImageEnum)s.GetAttribute("BackImageLayout");
				if (ai != AlignImageEnum.Hide)
				{
					Image i = (Image)s.GetAttribute("BackImage");
					// Images of at most 1×1 pixel are treated as absent.
					if (i != null && (i.Width > 1 || i.Height > 1))
					{
						RenderImage(s, g, r, i, ai);
					}
				}
				s.DrawBackImage = false;
			}
			if ((flags & RenderFlags.Content) != 0)
			{
				// Padding is applied inside the border and only for content. A sparkline replaces
				// the text and image entirely.
				m = (Margins)s.GetAttribute("Padding");
				r = InnerRect(r, m, _rtl);
				if (sparkline == null)
					RenderContent(s, g, r, str, search, startSearchIndex, img);
				else
					sparkline.Render(g, r);
			}
		}

		/// <summary>
		/// Runs an empty rectangle through the same insets as Render, so -r.Width is the total
		/// horizontal inset. Example: margins 1+1, border 1+1 and padding 2+2 give r.Width = -8, so
		/// width starts at 8. Text 50 wide with a 16 px LeftCenter image and spacing 2 in Stack
		/// mode gives 8+50+18 = 76.
		/// </summary>
		internal int GetWidth(Style s, Graphics g, bool forceGDIP, string str, Image img)
		{
			Rectangle r = Rectangle.Empty;
			r = GetContentRectangle(s, r);
			Margins m = (Margins)s.GetAttribute("Padding");
			r = InnerRect(r, m, _rtl);
			int width = -r.Width;
			DisplayEnum d = (DisplayEnum)s.GetAttribute("Display");
			switch (d)
			{
				case DisplayEnum.None:
					str = null;
					img = null;
					break;
				case DisplayEnum.ImageOnly:
					str = null;
					break;
				case DisplayEnum.TextOnly:
					img = null;
					break;
			}
			TextDirEnum td = (TextDirEnum)s.GetAttribute("Direction");
			// Vertical text takes up its unwrapped line height horizontally, so the height measure
			// is used for width.
			int txtWidth = td == TextDirEnum.Normal ? GetStringWidth(s, g, forceGDIP, str) : GetStringHeight(s, g, forceGDIP, str);
			width += txtWidth;
			if (img != null)
			{
				AlignImageEnum ai = (AlignImageEnum)s.GetAttribute("AlignImage");
				// A side image in Stack mode adds its width plus spacing. In every other case the
				// text and image overlap, and only the part of the image wider than the text adds
				// width.
				if (d == DisplayEnum.Stack
					&& (ImageOnLeft(ai, _rtl) || ImageOnRight(ai, _rtl)))
				{
					width += img.Width + (int)s.GetAttribute("Spacing");
				}
				else if (img.Width > txtWidth)
				{
					width += img.Width - txtWidth;
				}
			}

			return width;
		}

		/// <summary>
		/// wid is the full cell width. Insets are taken off it to get the wrapping width, and
		/// height starts at the total vertical inset. Example: wid 100 with 8 px of horizontal
		/// insets leaves 92, and a 16 px side image with spacing 2 leaves 74 for the text.
		/// </summary>
		internal int GetHeight(Style s, Graphics g, bool forceGDIP, int wid, string str, Image img)
		{
			Rectangle r = new Rectangle(0, 0, wid, 0);
			r = GetContentRectangle(s, r);
			Margins m = (Margins)s.GetAttribute("Padding");
			r = InnerRect(r, m, _rtl);
			int height = -r.Height;
			wid = r.Width;
			DisplayEnum d = (DisplayEnum)s.GetAttribute("Display");
			switch (d)
			{
				case DisplayEnum.ImageOnly:
					str = null;
					break;
				case DisplayEnum.TextOnly:
					img = null;
					break;
				case DisplayEnum.None:
					img = null;
					str = null;
					break;
			}
			int imgHeight = 0;
			int spacing = (int)s.GetAttribute("Spacing");
			AlignImageEnum imgAlign = (AlignImageEnum)s.GetAttribute("AlignImage");
			if (img != null)
			{
				imgHeight = img.Height;
				if (d == DisplayEnum.Stack
					&& (ImageOnLeft(imgAlign, _rtl) || ImageOnRight(imgAlign, _rtl)))
				{
					wid -= img.Width + spacing;
				}
			}

			TextDirEnum td = (TextDirEnum)s.GetAttribute("Direction");
			// Rotated text takes up its unwrapped width vertically, so the width measure is used
			// for height.
			int strHeight = td == TextDirEnum.Normal ? GetStringHeight(s, g, forceGDIP, wid, str) : GetStringWidth(s, g, forceGDIP, str);
			if (d == DisplayEnum.Stack
				&& (ImageOnTop(imgAlign) || ImageOnBottom(imgAlign)))
			{
				// Stacked above or below: this adds the image and the text, and the spacing
				// between them only when both are present.
				height += imgHeight + strHeight;
				if (imgHeight > 0 && strHeight > 0)
				{
					height += spacing;

				}
			}
			else
			{
				// Images on the side, Overlay and CenterCenter all share one band, so only the
				// taller of image and text counts.
				height += Math.Max(imgHeight, strHeight);
			}

			return height;
		}

		/// <summary>
		/// Removes margins and border insets but not padding. Callers apply padding themselves.
		/// </summary>
		internal Rectangle GetContentRectangle(Style s, Rectangle r)
		{
			Margins m = (Margins)s.GetAttribute("Margins");
			r = InnerRect(r, m, _rtl);
			Border border = (Border)s.GetAttribute("Border");
			r = InnerRect(r, border.GetInsets(), _rtl);
			return r;
		}

		/// <summary>
		/// Returns 0 for empty text and measures at most 32000 characters. The GDI+ result adds 1
		/// to the truncated float width, and if MeasureString throws, a fixed 2000 is returned.
		/// </summary>
		internal int GetStringWidth(Style s, Graphics g, bool forceGDIP, string str)
		{
			if (string.IsNullOrEmpty(str))
				return 0;
			if (str.Length > 32000)
				str = str.Substring(0, 32000);
			Font font = (Font)s.GetAttribute("Font");
			TextDirEnum td = (TextDirEnum)s.GetAttribute("Direction");
			if (!forceGDIP && GetUseTextRenderer(str, td))
			{
				return TextRenderer.MeasureText(g, str, font).Width;
            }
            try
            {
                SizeF size = g.MeasureString(str, font);
                return 1 + (int)size.Width;
            }
            catch
            {
                return 2000;
            }
        }

		/// <summary>
		/// Single-line height, with the same truncation and path choice as GetStringWidth. The
		/// fallback after an exception is 500.
		/// </summary>
		internal int GetStringHeight(Style s, Graphics g, bool forceGDIP, string str)
		{
			if (string.IsNullOrEmpty(str))
				return 0;
			if (str.Length > 32000)
				str = str.Substring(0, 32000);
			Font font = (Font)s.GetAttribute("Font");
			TextDirEnum td = (TextDirEnum)s.GetAttribute("Direction");
			if (!forceGDIP && GetUseTextRenderer(str, td))
			{
				return TextRenderer.MeasureText(g, str, font).Height;
            }
            try
            {
                SizeF size = g.MeasureString(str, font);
                return 1 + (int)size.Height;
            }
            catch
            {
                return 500;
            }
        }

		/// <summary>
		/// Wrapped height within wid. It uses the same flags or format as drawing, so wrapping and
		/// trimming match what RenderString shows. The GDI+ path rewrites _format (not in short-box
		/// mode) and has no exception fallback.
		/// </summary>
		internal int GetStringHeight(Style s, Graphics g, bool forceGDIP, int wid, string str)
		{
			if (string.IsNullOrEmpty(str))
				return 0;
			if (str.Length > 32000)
				str = str.Substring(0, 32000);
			Font font = (Font)s.GetAttribute("Font");
			TextDirEnum td = (TextDirEnum)s.GetAttribute("Direction");
			if (!forceGDIP && GetUseTextRenderer(str, td))
			{
				Size sz = new Size(wid, 0);
				TextFormatFlags tff = GetTextFormatFlags(s, str);
                return TextRenderer.MeasureText(g, str, font, sz, tff).Height;
            }

			UpdateStringFormat(s, str, false);
            return 1 + (int)((float)g.MeasureString(str, font, wid, _format).Height);
		}

		/// <summary>
		/// Draws nothing for an empty rectangle, Display None, or no image and no text. The image
		/// is drawn first. In Stack mode with both present, the text rectangle shrinks away from
		/// the image's side. Otherwise text is drawn over the image in the full rectangle.
		/// </summary>
		internal void RenderContent(Style s, Graphics g, Rectangle r, string str, string search, int startSearchIndex, Image img)
		{
			if (r.Width <= 0 || r.Height <= 0)
				return;
			DisplayEnum d = (DisplayEnum)s.GetAttribute("Display");
			switch (d)
			{
				case DisplayEnum.ImageOnly:
					str = null;
					break;
				case DisplayEnum.TextOnly:
					img = null;
					break;
				case DisplayEnum.None:
					return;
			}

			bool haveImg = img != null;
			bool haveStr = str != null && str.Length > 0;
			if (!haveImg && !haveStr)
				return;
			if (haveImg)
				RenderImage(s, g, r, img);
			if (haveImg && haveStr && d == DisplayEnum.Stack)
				r = GetTextRectangle(s, r, img);
			if (haveStr)
				RenderString(s, g, r, str, search, startSearchIndex);
		}

		internal void RenderImage(Style s, Graphics g, Rectangle r, Image img)
		{
			RenderImage(s, g, r, img, (AlignImageEnum)s.GetAttribute("AlignImage"));
		}
		/// <summary>
		/// Stretch, Tile and TileStretch fill r. Hide draws nothing. All other alignments are
		/// placed by GetImageRectangle.
		/// </summary>
		internal void RenderImage(Style s, Graphics g, Rectangle r, Image img, AlignImageEnum ai)
		{
			if (ai == AlignImageEnum.Stretch)
			{
				g.DrawImage(img, r);
				return;
			}
			if (ai == AlignImageEnum.Tile)
			{
				using (TextureBrush b = new TextureBrush(img))
				{
					// Shifting the texture to r's corner makes tiling start at the cell, not at
					// the surface origin.
					b.TranslateTransform(r.X, r.Y);
					g.FillRectangle(b, r);
				}
				return;
			}
			if (ai == AlignImageEnum.TileStretch)
			{
				TileStretchImage(g, img, r);
				return;
			}
			if (ai == AlignImageEnum.Hide)
				return;
			// Aling center, left, top, right, bottom...
			Rectangle rt = GetImageRectangle(s, r, img, ai);
			if (rt.Width <= 0 || rt.Height <= 0)
				return;
			// Scale draws the whole image resized into the fitted rectangle. The remaining
			// alignments draw at natural size, cropped from the image's top-left to rt.
			if (ai == AlignImageEnum.Scale)
			{
				g.DrawImage(img, rt);
				return;
			}
			// A metafile larger than the target is rasterized into a Bitmap first, so the pixel
			// source rectangle below crops real pixels.
			if (img is Metafile
				&& (img.Width > rt.Width || img.Height > rt.Height))
				img = new Bitmap(img);
			Rectangle s1 = new Rectangle(0, 0, rt.Width, rt.Height);
			g.DrawImage(img, rt, s1, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Nine-slice stretch. When the cell is smaller than the image in both dimensions, the
		/// whole image is simply stretched. Otherwise the corners are copied unscaled, the edges
		/// stretch along one axis and the center stretches both ways. Example: a 30×30 image in a
		/// 120×60 cell gives 10×10 corners, and the 10×10 source center fills 100×40.
		/// </summary>
		internal void TileStretchImage(Graphics g, Image img, Rectangle r)
		{
			if (r.Width < img.Width && r.Height < img.Height)
			{
				g.DrawImage(img, r);
				return;
			}

			// Each corner side is a third of the smaller of image and cell, so corners never
			// overlap in either.
			Size szPat = new Size(Math.Min(img.Width / 3, r.Width / 3), Math.Min(img.Height / 3, r.Height / 3));
			// draw small 4 corners content...
			if (szPat.Height > 0 && szPat.Width > 0)
			{
				// Skipped when either side of szPat is zero, which happens when the image or cell
				// is under 3 px in that dimension.
				Rectangle rDst = new Rectangle(r.Location, szPat);
				Rectangle rSrc = new Rectangle(Point.Empty, szPat);
				g.DrawImage(img, rDst, rSrc, GraphicsUnit.Pixel);

				rDst.X = r.Right - szPat.Width;
				rSrc.X = img.Width - szPat.Width;
				g.DrawImage(img, rDst, rSrc, GraphicsUnit.Pixel);

				rDst = new Rectangle(new Point(r.X, r.Bottom - szPat.Height), szPat);
				rSrc = new Rectangle(new Point(0, img.Height - szPat.Height), szPat);
				g.DrawImage(img, rDst, rSrc, GraphicsUnit.Pixel);

				rDst.X = r.Right - szPat.Width;
				rSrc.X = img.Width - szPat.Width;
				g.DrawImage(img, rDst, rSrc, GraphicsUnit.Pixel);
			}

			// draw horz pat...
			if (szPat.Height > 0)
			{
				// Top and bottom strips keep their height and stretch across the space between the
				// corners.
				Rectangle rDst = new Rectangle(r.X + szPat.Width, r.Y, r.Width - 2 * szPat.Width, szPat.Height);
				Rectangle rSrc = new Rectangle(szPat.Width, 0, img.Width - 2 * szPat.Width, szPat.Height);
				g.DrawImage(img, rDst, rSrc, GraphicsUnit.Pixel);

				rDst.Y = r.Bottom - szPat.Height;
				rSrc.Y = img.Height - szPat.Height;
				g.DrawImage(img, rDst, rSrc, GraphicsUnit.Pixel);
			}

			// draw vert pat...
			if (szPat.Width > 0)
			{
				// Left and right strips keep their width and stretch down between the corners.
				Rectangle rDst = new Rectangle(r.X, r.Y + szPat.Height, szPat.Width, r.Height - 2 * szPat.Height);
				Rectangle rSrc = new Rectangle(0, szPat.Height, szPat.Width, img.Height - 2 * szPat.Height);
				g.DrawImage(img, rDst, rSrc, GraphicsUnit.Pixel);

				rDst.X = r.Right - szPat.Width;
				rSrc.X = img.Width - szPat.Width;
				g.DrawImage(img, rDst, rSrc, GraphicsUnit.Pixel);
			}

			// draw the center pat...
			Rectangle rect = new Rectangle(r.X + szPat.Width, r.Y + szPat.Height, r.Width - 2 * szPat.Width, r.Height - 2 * szPat.Height);
			// Always drawn. With a zero szPat it stretches the whole image over the whole
			// rectangle.
			Rectangle src = new Rectangle(szPat.Width, szPat.Height, img.Width - 2 * szPat.Width, img.Height - 2 * szPat.Height);
			g.DrawImage(img, rect, src, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Draws at most 32000 characters, through TextRenderer or GDI+ as GetUseTextRenderer
		/// decides. For non-flat effects, the shadow copy is drawn first, offset by one pixel, so
		/// the real text lands on top. Search highlighting is delegated to NativeStringHandler in
		/// both paths.
		/// </summary>
		internal void RenderString(Style s, Graphics g, Rectangle r, string str, string search, int startSearchIndex)
		{
			if (str == null || str.Length == 0 || r.Width <= 0 || r.Height <= 0)
				return;
			if (str.Length > 32000)
				str = str.Substring(0, 32000);
			Font font = (Font)s.GetAttribute("Font");
			Brush fg = (Brush)s.GetAttribute("ForeColor");
			Brush searchBrush = (Brush)s.GetAttribute("SearchBackColor");
			TextEffectEnum textEffect = (TextEffectEnum)s.GetAttribute("TextEffect");
			TextDirEnum td = (TextDirEnum)s.GetAttribute("Direction");
			if (GetUseTextRenderer(str, td))
			{
				Color fgClr = ((SolidBrush)fg).Color;
				Color clrSearchBrush = ((SolidBrush)searchBrush).Color;
				TextFormatFlags tff = GetTextFormatFlags(s, str);

				if (textEffect != TextEffectEnum.Flat)
				{
					int offset = textEffect == TextEffectEnum.Raised ? 1 : -1;
					SolidBrush shadow = textEffect == TextEffectEnum.Raised ? _shadowBrush : _lightBrush;
					r.Offset(offset, offset);
					TextRenderer.DrawText(g, str, font, r, shadow.Color, tff);
					r.Offset(-offset, -offset);
				}

                using (var stringHandler = new NativeStringHandler(g))
                {
                    // we do not track searched string position to draw with TextRenderer 
                    // because TextRenderer.DrawText cannot draw white spaces at the end of string 
                    // also TextRenderer.DrawText doesn't draw  string correctly if string.Length > 260

                    stringHandler.DrawSearchedStringGDI(r, str, search, font, tff, fgClr, clrSearchBrush, startSearchIndex);
                }

            }
            else
            {

                // shortBox is set when the cell is no taller than one line of "A". For example, a
                // 15 px line in a 14 px cell switches UpdateStringFormat to top alignment without
                // LineLimit, so a partial line still shows.
                float h = r.Height;
                SizeF szA = g.MeasureString("A", font);
                bool shortBox = h <= szA.Height;
                UpdateStringFormat(s, str, shortBox);
                Matrix m = null;
                System.Drawing.Drawing2D.GraphicsState gs = null;
                // May replace the graphics transform and set vertical flags on the shared _format.
                // Both are undone below so the next call starts clean.
                ApplyRotation(g, r, td, str, out m, out gs);
                if (textEffect != TextEffectEnum.Flat)
                {
                    int offset = textEffect == TextEffectEnum.Raised ? 1 : -1;
                    SolidBrush shadow = textEffect == TextEffectEnum.Raised ? _shadowBrush : _lightBrush;
                    r.Offset(offset, offset);
                    g.DrawString(str, font, shadow, r, _format);
                    r.Offset(-offset, -offset);
                }

                using (var stringHandler = new NativeStringHandler(g))
                {
                    stringHandler.DrawSearchedStringGDIPlus(r, str, search, font, _format, fg, searchBrush, startSearchIndex);
                }

                if (gs != null)
                {
                    g.Restore(gs);
                    m.Dispose();
                }
                // ApplyRotation sets these flags on the shared format, so they are cleared here.
                // UpdateStringFormat sets the RTL flag again on its next call.
                SetFormatFlag(StringFormatFlags.DirectionVertical, false);
                SetFormatFlag(StringFormatFlags.DirectionRightToLeft, false);
			}
		}
		/// <summary>
		/// Returns true when UseTextRenderer is on and the direction is Normal, or when the string
		/// holds any of _unsupportedChars. Otherwise rotated text always goes to GDI+.
		/// </summary>
		private bool GetUseTextRenderer(string str, TextDirEnum td)
		{
			if (_useTextRenderer 
                && td == TextDirEnum.Normal)
			{
                return true;
            }
            if (str != null)
            {
                var unsupportedIndex = str.IndexOfAny(_unsupportedChars);
                if (unsupportedIndex > -1)
                    return true;
            }

            if (td == TextDirEnum.Normal)
				return _useTextRenderer;

            return false;
        }

		/// <summary>
		/// Up and Down both use vertical right-to-left layout. Up also rotates 180° about the cell
		/// center so the text reads upward. m and gs stay null unless that rotation is applied, and
		/// the caller restores gs.
		/// </summary>
		private void ApplyRotation(Graphics g,
            Rectangle r, TextDirEnum td, string str,
            out Matrix m, out System.Drawing.Drawing2D.GraphicsState gs)
        {
            m = null;
            gs = null;
            if (td != TextDirEnum.Normal)
            {
                bool hasCJKchars = false;
                foreach (char c in str)
                {
                    // These ranges cover CJK punctuation, Hiragana, Katakana, full-width forms and
                    // CJK Unified Ideographs. Strings containing any of them are drawn Down even
                    // when Up is asked for.
                    if ((c >= 0x3000 && c <= 0x303F) ||
                        (c >= 0x3040 && c <= 0x309F) ||
                        (c >= 0x30A0 && c <= 0x30FF) ||
                        (c >= 0xFF00 && c <= 0xFFEF) ||
                        c >= 0x4E00 && c <= 0x9FFF)
                    {
                        hasCJKchars = true;
                        break;
                    }
                }
                if (hasCJKchars && td == TextDirEnum.Up)
                    td = TextDirEnum.Down;
                switch (td)
                {
                    case TextDirEnum.Up:
                        SetFormatFlag(StringFormatFlags.DirectionVertical, true);
                        SetFormatFlag(StringFormatFlags.DirectionRightToLeft, true);
                        // Saved before the transform is replaced. The assignment overwrites any
                        // existing transform rather than combining with it.
                        gs = g.Save();
                        m = new Matrix();
                        m.RotateAt(180, new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
                        g.Transform = m;
                        break;
                    case TextDirEnum.Down:
                        SetFormatFlag(StringFormatFlags.DirectionVertical, true);
                        SetFormatFlag(StringFormatFlags.DirectionRightToLeft, true);
                        break;
                }
            }
        }

		internal Rectangle GetImageRectangle(Style s, Rectangle r, Image img)
		{
			AlignImageEnum ai = (AlignImageEnum)s.GetAttribute("AlignImage");
			return GetImageRectangle(s, r, img, ai);
		}

		/// <summary>
		/// Fill modes return r unchanged. Otherwise the image's natural size is clipped to r, left
		/// and right alignments are mirrored under RTL, and the rectangle is offset into the free
		/// gap. LeftTop and unlisted values keep r's top-left.
		/// </summary>
		internal Rectangle GetImageRectangle(Style s, Rectangle r, Image img, AlignImageEnum ai)
		{
			if (ai == AlignImageEnum.Hide || ai == AlignImageEnum.Stretch ||
				ai == AlignImageEnum.Tile || ai == AlignImageEnum.TileStretch)
				return r;
			Rectangle rd = r;
			Size sz = img.Size;
			if (sz.Width < rd.Width)
				rd.Width = sz.Width;
			if (sz.Height < rd.Height)
				rd.Height = sz.Height;

			// change alignment...
			if (_rtl)
			{
				switch (ai)
				{
					case AlignImageEnum.LeftTop:
						ai = AlignImageEnum.RightTop;
						break;
					case AlignImageEnum.LeftCenter:
						ai = AlignImageEnum.RightCenter;
						break;
					case AlignImageEnum.LeftBottom:
						ai = AlignImageEnum.RightBottom;
						break;
					case AlignImageEnum.RightTop:
						ai = AlignImageEnum.LeftTop;
						break;
					case AlignImageEnum.RightCenter:
						ai = AlignImageEnum.LeftCenter;
						break;
					case AlignImageEnum.RightBottom:
						ai = AlignImageEnum.LeftBottom;
						break;
				}
			}

			// compute displacements...
			int gapY = r.Height - rd.Height;
			int gapX = r.Width - rd.Width;
			switch (ai)
			{
				case AlignImageEnum.LeftCenter:
					rd.Offset(0, gapY / 2);
					break;
				case AlignImageEnum.LeftBottom:
					rd.Offset(0, gapY);
					break;
				case AlignImageEnum.RightTop:
					rd.Offset(gapX, 0);
					break;
				case AlignImageEnum.RightCenter:
					rd.Offset(gapX, gapY / 2);
					break;
				case AlignImageEnum.RightBottom:
					rd.Offset(gapX, gapY);
					break;
				case AlignImageEnum.CenterTop:
					rd.Offset(gapX / 2, 0);
					break;
				case AlignImageEnum.CenterCenter:
					rd.Offset(gapX / 2, gapY / 2);
					break;
				case AlignImageEnum.CenterBottom:
					rd.Offset(gapX / 2, gapY);
					break;
				// Fits the image's aspect ratio inside r, then centers it. Example: r 100×40 and
				// image 20×10 give 100·10 > 40·20, so the width becomes 40·20/10 = 80 and it is
				// centered with a 10 px offset.
				case AlignImageEnum.Scale:
					rd = r;
					if (rd.Width * sz.Height > rd.Height * sz.Width)
						rd.Width = rd.Height * sz.Width / sz.Height;
					else
						rd.Height = rd.Width * sz.Height / sz.Width;
					gapY = r.Height - rd.Height;
					gapX = r.Width - rd.Width;
					rd.Offset(gapX / 2, gapY / 2);
					break;
			}
			// Keeps the result inside r.
			rd.Intersect(r);
			return rd;
		}

		/// <summary>
		/// Overlay, Stretch, Tile or a missing image leave the full rectangle. Otherwise the image
		/// size plus spacing is cut from the side the image takes. Example: r 100 wide, a 16 px
		/// LeftCenter image and spacing 2 give x+18 and width 82. CenterCenter leaves r unchanged.
		/// </summary>
		internal Rectangle GetTextRectangle(Style s, Rectangle r, Image img)
		{
			if ((DisplayEnum)s.GetAttribute("Display") == DisplayEnum.Overlay)
				return r;
			AlignImageEnum ai = (AlignImageEnum)s.GetAttribute("AlignImage");
			if (ai == AlignImageEnum.Stretch || ai == AlignImageEnum.Tile || img == null)
				return r;
			Rectangle rt = r;
			int spacing = (int)s.GetAttribute("Spacing");
			int w = img.Width + spacing;
			int h = img.Height + spacing;
			if (ImageOnLeft(ai, _rtl))
			{
				rt.X += w;
				rt.Width -= w;
			}
			else if (ImageOnRight(ai, _rtl))
			{
				rt.Width -= w;
			}
			else if (ImageOnTop(ai))
			{
				rt.Y += h;
				rt.Height -= h;
			}
			else if (ImageOnBottom(ai))
			{
				rt.Height -= h;
			}
			// When the image is larger than r the width or height goes negative, and Intersect
			// returns an empty rectangle.
			rt.Intersect(r);
			return rt;
		}

		/// <summary>
		/// A color with a zero ARGB value, such as Color.Empty or transparent black, becomes black.
		/// </summary>
		internal static Color ValidColor(Color clr)
		{
			if (clr.ToArgb() == 0)
				clr = Color.Black;
			return clr;
		}

		/// <summary>
		/// Left alignments count as right under RTL and the reverse. Center alignments are neither
		/// left nor right.
		/// </summary>
		private static bool ImageOnLeft(AlignImageEnum ai, bool rtl)
		{
			switch (ai)
			{
				case AlignImageEnum.LeftTop:
				case AlignImageEnum.LeftCenter:
				case AlignImageEnum.LeftBottom:
					return !rtl;
				case AlignImageEnum.RightTop:
				case AlignImageEnum.RightCenter:
				case AlignImageEnum.RightBottom:
					return rtl;
			}
			return false;
		}
		private static bool ImageOnRight(AlignImageEnum ai, bool rtl)
		{
			switch (ai)
			{
				case AlignImageEnum.LeftTop:
				case AlignImageEnum.LeftCenter:
				case AlignImageEnum.LeftBottom:
					return rtl;
				case AlignImageEnum.RightTop:
				case AlignImageEnum.RightCenter:
				case AlignImageEnum.RightBottom:
					return !rtl;
			}
			return false;
		}
		/// <summary>
		/// Only CenterTop and CenterBottom stack vertically. CenterCenter is none of the four
		/// sides.
		/// </summary>
		private static bool ImageOnTop(AlignImageEnum ai)
		{
			return ai == AlignImageEnum.CenterTop;
		}
		private static bool ImageOnBottom(AlignImageEnum ai)
		{
			return ai == AlignImageEnum.CenterBottom;
		}

		/// <summary>
		/// Builds a brace-wrapped lowercase hex name from a random number and retries until no
		/// existing style uses it.
		/// </summary>
		private string CreateUniqueStyleName()
		{
			int nStyles = _styles.Count;
			for (; ; )
			{
				string sName = "{" + _rnd.Next().ToString("x") + "}";
				if (!HasStyle(sName))
					return sName;
				++nStyles;
			}
		}
		/// <summary>
		/// Shared by all contexts, and seeded once from the clock.
		/// </summary>
		private static Random _rnd = new Random();

		private TextFormatFlags GetTextFormatFlags(Style s, string str)
		{
			return GetTextFormatFlags(s, str, _rtl);
		}

		/// <summary>
		/// Maps style attributes to TextRenderer flags. The base flags keep the caller's clip, use
		/// text-box line handling, and print '&amp;' literally. Both ellipsis trimmings become
		/// WordEllipsis, and Justify is treated as Near. General alignment puts numbers on the
		/// right. Other text goes right under RTL and left otherwise.
		/// </summary>
		internal static TextFormatFlags GetTextFormatFlags(Style s, string str, bool rtl)
		{
			TextFormatFlags tff = TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPrefix;
			switch ((StringTrimming)s.GetAttribute("Trimming"))
			{
				case StringTrimming.EllipsisCharacter:
				case StringTrimming.EllipsisWord:
					tff |= TextFormatFlags.WordEllipsis;
					break;

				case StringTrimming.EllipsisPath:
					tff |= TextFormatFlags.PathEllipsis;
					break;
			}
			if ((bool)s.GetAttribute("Wrap"))
				tff |= TextFormatFlags.WordBreak;
			AlignHorzEnum ah = (AlignHorzEnum)s.GetAttribute("AlignHorz");
			switch (ah)
			{
				case AlignHorzEnum.Near:
				case AlignHorzEnum.Justify:
					tff |= rtl ? TextFormatFlags.Right : TextFormatFlags.Left;
					break;
				case AlignHorzEnum.Far:
					tff |= rtl ? TextFormatFlags.Left : TextFormatFlags.Right;
					break;
				case AlignHorzEnum.Center:
					tff |= TextFormatFlags.HorizontalCenter;
					break;
				case AlignHorzEnum.General:
					tff |= Types.IsNumeric(str) ? TextFormatFlags.Right : rtl ? TextFormatFlags.Right : TextFormatFlags.Left;
					break;
			}
			// The RTL reading order is applied only to non-numeric text, so digits keep
			// left-to-right order.
			if (rtl && !Types.IsNumeric(str))
				tff |= TextFormatFlags.RightToLeft;
			AlignVertEnum av = (AlignVertEnum)s.GetAttribute("AlignVert");
			switch (av)
			{
				case AlignVertEnum.Top:
					tff |= TextFormatFlags.Top;
					break;
				case AlignVertEnum.Center:
					tff |= TextFormatFlags.VerticalCenter;
					break;
				case AlignVertEnum.Bottom:
					tff |= TextFormatFlags.Bottom;
					break;
			}
			return tff;
		}

		/// <summary>
		/// Rewrites trimming, wrapping, alignment, trailing-space measuring, line limits and
		/// direction on the shared _format for each call, so no setting carries over from the
		/// previous string.
		/// </summary>
		internal void UpdateStringFormat(Style s, string str, bool shortBox)
		{
			if (_disposed)
				return;
			_format.Trimming = (StringTrimming)s.GetAttribute("Trimming");
			bool wrap = (bool)s.GetAttribute("Wrap");
			SetFormatFlag(StringFormatFlags.NoWrap, !wrap);
			AlignHorzEnum ah = (AlignHorzEnum)s.GetAttribute("AlignHorz");
			switch (ah)
			{
				case AlignHorzEnum.Near:
				case AlignHorzEnum.Justify:
					_format.Alignment = StringAlignment.Near;
					break;
				case AlignHorzEnum.Far:
					_format.Alignment = StringAlignment.Far;
					break;
				// Under RTL, Near combined with the RTL direction flag below puts text on the
				// right. Otherwise numbers go Far.
				case AlignHorzEnum.General:
					_format.Alignment = _rtl ? StringAlignment.Near 
						: (Types.IsNumeric(str) ? StringAlignment.Far : StringAlignment.Near);
					break;
				case AlignHorzEnum.Center:
					_format.Alignment = StringAlignment.Center;
					break;
			}
			// trailing spaces are taken into account only when aligned to the far. Otherwise they can span grid boundaries.
			if (str.EndsWith(" ") && ah == AlignHorzEnum.Far)
				SetFormatFlag(StringFormatFlags.MeasureTrailingSpaces, true);
			else
			{
				if (((int)_format.FormatFlags & (int)StringFormatFlags.MeasureTrailingSpaces) != 0)
					SetFormatFlag(StringFormatFlags.MeasureTrailingSpaces, false);
			}
			// In a short box, LineLimit is turned off so a clipped line still draws, and the text
			// is top-aligned. Otherwise only whole lines are drawn, and NoClip is on whenever
			// trimming is set.
			if (shortBox)
			{
				SetFormatFlag(StringFormatFlags.LineLimit, false);
				SetFormatFlag(StringFormatFlags.NoClip, false);
				_format.LineAlignment = StringAlignment.Near;
			}
			else
			{
				SetFormatFlag(StringFormatFlags.LineLimit, true);
				SetFormatFlag(StringFormatFlags.NoClip, _format.Trimming != StringTrimming.None);
				AlignVertEnum av = (AlignVertEnum)s.GetAttribute("AlignVert");
				switch (av)
				{
					case AlignVertEnum.Top:
						_format.LineAlignment = StringAlignment.Near;
						break;
					case AlignVertEnum.Center:
						_format.LineAlignment = StringAlignment.Center;
						break;
					case AlignVertEnum.Bottom:
						_format.LineAlignment = StringAlignment.Far;
						break;
				}
			}
			// Numeric text under RTL drops the RTL direction and swaps Near and Far, so it reads
			// left to right but lands on the same side. Example: General "123" gets Near, which is
			// swapped to Far, so it is right-aligned.
			if (_rtl && Types.IsNumeric(str))
			{
				SetFormatFlag(StringFormatFlags.DirectionRightToLeft, false);
				switch (_format.Alignment)
				{
					case StringAlignment.Near:
						_format.Alignment = StringAlignment.Far;
						break;
					case StringAlignment.Far:
						_format.Alignment = StringAlignment.Near;
						break;
				}
			}
			else
			{
				SetFormatFlag(StringFormatFlags.DirectionRightToLeft, _rtl);
			}
			// Cleared here. ApplyRotation sets it afterwards for vertical text.
			SetFormatFlag(StringFormatFlags.DirectionVertical, false);
		}
		/// <summary>
		/// Sets or clears one bit of the shared format. It does nothing after disposal.
		/// </summary>
		private void SetFormatFlag(StringFormatFlags f, bool value)
		{
			if (_disposed)
				return;
			_format.FormatFlags = value ? _format.FormatFlags | f : _format.FormatFlags & ~f;
		}

		/// <summary>
		/// Under RTL the left edge shifts by the right margin. Width and height always lose both
		/// margins and may go negative, which GetWidth and GetHeight rely on to total the insets.
		/// Example: (0,0,100,20) with L4 R2 T1 B1 under RTL gives (2,1,94,18).
		/// </summary>
		public static Rectangle InnerRect(Rectangle r, Margins m, bool rtl)
		{
			r.X = r.X + (rtl ? m.Right : m.Left);
			r.Y += m.Top;
			r.Width -= m.Left + m.Right;
			r.Height -= m.Top + m.Bottom;
			return r;
		}
	}
}
