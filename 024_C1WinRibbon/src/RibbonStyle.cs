using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The look of a ribbon form's caption: its sizes, colours, brushes and button glyphs, sizes scaled
	/// to the screen's DPI.
	/// </summary>
	internal class RibbonStyle
	{
		/// <summary>
		/// Sizes are given at 96 DPI and scaled here; at 144 DPI the 46-pixel button width becomes
		/// 69.
		/// </summary>
		public RibbonStyle()
		{
			ConstSet = new StyleConstSet();
			ConstSet[StyleConst.FormButtonWidth] = Util.Scale(46);
			ConstSet[StyleConst.FormButtonHeight] = Util.Scale(29);
			ConstSet[StyleConst.FormButtonOffsetY] = 0;
			ConstSet[StyleConst.FormTitleHeight] = Util.Scale(30);
			ConstSet[StyleConst.FormTextOffsetX] = Util.Scale(4);
			ConstSet[StyleConst.FormIconOffsetX] = Util.Scale(8);
			ConstSet[StyleConst.FormIconOffsetY] = Util.Scale(2);

			ColorSet = new StyleColorSet();
			ColorSet[StyleColor.ActiveText] = Color.Black;
			ColorSet[StyleColor.InactiveText] = Color.FromArgb(0x99, 0x99, 0x99);
			ColorSet[StyleColor.FormActiveGlyph] = Color.Black;
			ColorSet[StyleColor.FormInactiveGlyph] = Color.FromArgb(0x99, 0x99, 0x99);
			ColorSet[StyleColor.FormInactiveDisabledGlyph] = Color.FromArgb(0xCC, 0xCC, 0xCC);
			ColorSet[StyleColor.FormHotGlyph] = Color.Black;
			ColorSet[StyleColor.FormPressedGlyph] = Color.Black;
			ColorSet[StyleColor.FormHotCloseButton] = Color.White;
			ColorSet[StyleColor.FormPressedCloseButton] = Color.White;

			BrushSet = new StyleBrushSet();
			// The brush set takes plain colours and wraps each in a BackgroundBrushProvider.
			BrushSet[StyleBrush.FormTitle] = Color.White;
			BrushSet[StyleBrush.FormHotButton] = Color.FromArgb(0xE5, 0xE5, 0xE5);
			BrushSet[StyleBrush.FormPressedButton] = Color.FromArgb(0xCC, 0xCC, 0xCC);
			BrushSet[StyleBrush.FormHotCloseButton] = Color.FromArgb(0xE8, 0x11, 0x23);
			BrushSet[StyleBrush.FormPressedCloseButton] = Color.FromArgb(0xF1, 0x70, 0x7A);

			GlyphSet = new StyleGlyphSet();
		}

		public StyleConstSet ConstSet { get; private set; }
		public StyleColorSet ColorSet { get; private set; }
		public StyleBrushSet BrushSet { get; private set; }
		public StyleGlyphSet GlyphSet { get; private set; }
	}

	internal class StyleConstSet
	{
		/// <summary>
		/// One slot per enum value, indexed by its int; this holds only while the enum's values run
		/// 0, 1, 2 without gaps.
		/// </summary>
		private readonly int[] _values = new int[Enum.GetValues(typeof(StyleConst)).Length];

		public int this[StyleConst c]
		{
			get { return _values[(int)c]; }
			set { _values[(int)c] = value; }
		}
	}

	internal class StyleColorSet
	{
		private readonly Color[] _values = new Color[Enum.GetValues(typeof(StyleColor)).Length];

		public Color this[StyleColor c]
		{
			get { return _values[(int)c]; }
			set { _values[(int)c] = value; }
		}
	}

	internal class StyleBrushSet
	{
		/// <summary>
		/// A brush that was never set comes back from GetBrushProvider as null.
		/// </summary>
		private readonly BackgroundBrushProvider[] _providers = new BackgroundBrushProvider[Enum.GetValues(typeof(StyleBrush)).Length];

		/// <summary>Sets the solid colour of a brush.</summary>
		public Color this[StyleBrush b]
		{
			set { _providers[(int)b] = new BackgroundBrushProvider { BackColor = value }; }
		}

		public IBrushProvider GetBrushProvider(StyleBrush b)
		{
			return _providers[(int)b];
		}
	}

	/// <summary>
	/// The caption button glyphs, drawn in a colour on demand and kept for reuse; right to left they are
	/// mirrored.
	/// </summary>
	internal class StyleGlyphSet
	{
		/// <summary>
		/// Glyph, colour and direction form the key, so each combination is drawn once; entries are
		/// never removed, so each bitmap lives as long as the set.
		/// </summary>
		private readonly Dictionary<Tuple<StyleGlyph, Color, bool>, Image> _cache = new Dictionary<Tuple<StyleGlyph, Color, bool>, Image>();

		public Size GetSize(StyleGlyph glyph)
		{
			return glyph == StyleGlyph.None ? Size.Empty : new Size(Util.Scale(10), Util.Scale(10));
		}

		/// <summary>Returns null for no glyph or an empty colour.</summary>
		public Image GetColored(StyleGlyph glyph, Color color, bool rtl)
		{
			if (glyph == StyleGlyph.None || color.IsEmpty)
				return null;
			var key = Tuple.Create(glyph, color, rtl);
			Image img;
			if (!_cache.TryGetValue(key, out img))
			{
				var size = GetSize(glyph);
				// w and h are the last pixel indices because a pen covers both end points; at 96
				// DPI w = h = 9, m = 4, d = 2.
				int w = size.Width - 1, h = size.Height - 1, m = h / 2, d = Util.Scale(2);
				var bmp = new Bitmap(size.Width, size.Height);
				using (var g = Graphics.FromImage(bmp))
				using (var pen = new Pen(color))
				{
					switch (glyph)
					{
						case StyleGlyph.MinimizeButton:
							g.DrawLine(pen, 0, m, w, m);
							break;
						case StyleGlyph.MaximizeButton:
							g.DrawRectangle(pen, 0, 0, w, h);
							break;
						case StyleGlyph.RestoreButton:
							// The front window is shifted down by d; the back window shows only
							// its top and right edges as an open line.
							g.DrawRectangle(pen, 0, d, w - d, h - d);
							g.DrawLines(pen, new[] { new Point(d, d), new Point(d, 0), new Point(w, 0), new Point(w, h - d), new Point(w - d, h - d) });
							break;
						case StyleGlyph.CloseButton:
							g.SmoothingMode = SmoothingMode.AntiAlias;
							g.DrawLine(pen, 0, 0, w, h);
							g.DrawLine(pen, 0, h, w, 0);
							break;
						case StyleGlyph.HelpButton:
							g.SmoothingMode = SmoothingMode.AntiAlias;
							// The hook runs clockwise from the left, over the top, to the bottom
							// middle, where the stem starts.
							g.DrawArc(pen, d, 0, w - 2 * d, m, 180, 270);
							g.DrawLine(pen, w / 2, m, w / 2, h - d - 1);
							// A one-pixel line below a gap forms the dot.
							g.DrawLine(pen, w / 2, h - 1, w / 2, h);
							break;
					}
				}
				// The mirroring is stored in the cached image, which is why rtl is part of the
				// key.
				if (rtl)
					bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);
				_cache[key] = img = bmp;
			}
			return img;
		}
	}
}
