/*
 * Holds the look of a scroll bar as four indexed tables: integer constants, brushes, colors with
 * lazily built pens and brushes, and glyph images that can be tinted on request. Each table is
 * indexed by its own enum and keeps a back-reference to the owning ScrollBarStyle, so every
 * effective change calls NotifyStyleChanged and raises StyleChanged. BeginUpdate and EndUpdate
 * nest through one counter, and while it is above zero notifications are dropped. Refresh brackets
 * a full repopulation in one such pair, so subscribers see a single event. GDI objects created or
 * owned by the tables are disposed when their slot changes or when the table is cleared.
 */
using System;

namespace C1.Win.C1ScrollBar.Style
{
	/// <summary>
	/// Owns the four tables and the change notification. Refresh runs once from the constructor, so
	/// a new instance already holds the default values.
	/// </summary>
	public class ScrollBarStyle : IDisposable
	{
		private StyleConstSet _constSet;
		private StyleBrushSet _brushSet;
		private StyleColorSet _colorSet;
		private StyleGlyphSet _glyphSet;

		/// <summary>
		/// Nesting depth of BeginUpdate calls. StyleChanged is raised only while this is zero.
		/// </summary>
		private int _updating;

		public ScrollBarStyle()
		{
			_constSet = new StyleConstSet(this);
			_brushSet = new StyleBrushSet(this);
			_colorSet = new StyleColorSet(this);
			_glyphSet = new StyleGlyphSet(this);

			Refresh();
		}

		/// <summary>
		/// Forces the counter far above zero first, so the Clear calls below release GDI objects
		/// without raising StyleChanged. The constant table holds only ints and is left as it is.
		/// </summary>
		public void Dispose()
		{
			_updating = 1000000;
			_brushSet.Clear();
			_colorSet.Clear();
			_glyphSet.Clear();
		}

		public StyleConstSet ConstSet { get { return _constSet; } }
		public StyleBrushSet BrushSet { get { return _brushSet; } }
		public StyleColorSet ColorSet { get { return _colorSet; } }
		public StyleGlyphSet GlyphSet { get { return _glyphSet; } }

		public event EventHandler StyleChanged;

		public void BeginUpdate()
		{
			_updating++;
		}

		/// <summary>
		/// Only the call that closes the outermost BeginUpdate resets the counter and raises one
		/// StyleChanged. With two nested updates, the first EndUpdate takes 2 to 1 and the second
		/// takes 1 to 0 and notifies. Unmatched calls at zero do nothing.
		/// </summary>
		public void EndUpdate()
		{
			if (_updating > 1)
				_updating--;
			else if (_updating != 0)
			{
				_updating = 0;
				NotifyStyleChanged();
			}
		}

		/// <summary>
		/// Called by the tables after every real change. During a batch the change is only recorded
		/// in the table, and the single notification comes from EndUpdate.
		/// </summary>
		internal void NotifyStyleChanged()
		{
			if (_updating == 0 && StyleChanged != null)
				StyleChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Clears and refills all four tables with the defaults below. Without the surrounding
		/// update pair, every single setter call would raise its own StyleChanged.
		/// </summary>
		public void Refresh()
		{
			BeginUpdate();
			FillConsts();
			FillBrushes();
			FillColors();
			FillGlyphs();
			EndUpdate();
		}

		private void FillConsts()
		{
			ConstSet.Clear();

			ConstSet[StyleConst.ButtonSize] = 16;
			ConstSet[StyleConst.MinThumbSize] = 18;
			ConstSet[StyleConst.ThumbPaddingAlong] = 0;
			ConstSet[StyleConst.ThumbPaddingAside] = 0;
			ConstSet[StyleConst.MarginAlong] = 0;
			ConstSet[StyleConst.MarginInner] = 1;
			ConstSet[StyleConst.MarginOuter] = 1;

			ConstSet[StyleConst.ArrowScrollInterval] = 50;
			ConstSet[StyleConst.TrackScrollInterval] = 50;
			ConstSet[StyleConst.FirstScrollDelay] = 500;
			ConstSet[StyleConst.AnimationDuration] = 250;
		}

		/// <summary>
		/// Horizontal and vertical slots get the same colors. Each SetColor also drops any brush
		/// cached for that slot.
		/// </summary>
		private void FillBrushes()
		{
			BrushSet.Clear();

			var bkgColor = System.Drawing.Color.FromArgb(0xF0, 0xF0, 0xF0);
			var marginInner = System.Drawing.Color.White;
			var thumbNormal = System.Drawing.Color.FromArgb(0xCD, 0xCD, 0xCD);
			var thumbHot = System.Drawing.Color.FromArgb(0xA6, 0xA6, 0xA6);
			var thumbHover = System.Drawing.Color.FromArgb(0xC0, 0xC0, 0xC0);
			var thumbPressed = System.Drawing.Color.FromArgb(0x60, 0x60, 0x60);
			var buttonHot = System.Drawing.Color.FromArgb(0xDA, 0xDA, 0xDA);
			var buttonPressed = System.Drawing.Color.FromArgb(0x60, 0x60, 0x60);
			// Empty marks "no color". GetBrush then finds no color and no theme brush for these
			// slots and returns null.
			var trackColor = System.Drawing.Color.Empty;

			BrushSet.SetColor(StyleBrush.HBackground, bkgColor);
			BrushSet.SetColor(StyleBrush.VBackground, bkgColor);
			BrushSet.SetColor(StyleBrush.HMarginInner, marginInner);
			BrushSet.SetColor(StyleBrush.VMarginInner, marginInner);
			BrushSet.SetColor(StyleBrush.HButtonNormal, trackColor);
			BrushSet.SetColor(StyleBrush.VButtonNormal, trackColor);
			BrushSet.SetColor(StyleBrush.HButtonHot, buttonHot);
			BrushSet.SetColor(StyleBrush.VButtonHot, buttonHot);
			BrushSet.SetColor(StyleBrush.HButtonPressed, buttonPressed);
			BrushSet.SetColor(StyleBrush.VButtonPressed, buttonPressed);
			BrushSet.SetColor(StyleBrush.HButtonDisabled, trackColor);
			BrushSet.SetColor(StyleBrush.VButtonDisabled, trackColor);
			BrushSet.SetColor(StyleBrush.HButtonHover, trackColor);
			BrushSet.SetColor(StyleBrush.VButtonHover, trackColor);

			BrushSet.SetColor(StyleBrush.HThumbNormal, thumbNormal);
			BrushSet.SetColor(StyleBrush.VThumbNormal, thumbNormal);
			BrushSet.SetColor(StyleBrush.HThumbHot, thumbHot);
			BrushSet.SetColor(StyleBrush.VThumbHot, thumbHot);
			BrushSet.SetColor(StyleBrush.HThumbPressed, thumbPressed);
			BrushSet.SetColor(StyleBrush.VThumbPressed, thumbPressed);
			BrushSet.SetColor(StyleBrush.HThumbHover, thumbHover);
			BrushSet.SetColor(StyleBrush.VThumbHover, thumbHover);
			BrushSet.SetColor(StyleBrush.HTrackNormal, trackColor);
			BrushSet.SetColor(StyleBrush.VTrackNormal, trackColor);
			BrushSet.SetColor(StyleBrush.HTrackHot, trackColor);
			BrushSet.SetColor(StyleBrush.VTrackHot, trackColor);
			BrushSet.SetColor(StyleBrush.HTrackPressed, trackColor);
			BrushSet.SetColor(StyleBrush.VTrackPressed, trackColor);
			BrushSet.SetColor(StyleBrush.HTrackDisabled, trackColor);
			BrushSet.SetColor(StyleBrush.VTrackDisabled, trackColor);
			BrushSet.SetColor(StyleBrush.HTrackHover, trackColor);
			BrushSet.SetColor(StyleBrush.VTrackHover, trackColor);
		}

		private void FillColors()
		{
			ColorSet.Clear();

			var glyphNormal = System.Drawing.Color.FromArgb(0x60, 0x60, 0x60);
			var glyphDisabled = System.Drawing.Color.FromArgb(0xBF, 0xBF, 0xBF);

			var glyphHot = System.Drawing.Color.FromArgb(0x20, 0x20, 0x20);
			var thumbGrip = System.Drawing.Color.FromArgb(0x79, 0x79, 0x79);
			var thumbGripHot = System.Drawing.Color.FromArgb(0x30, 0x30, 0x30);
			var glyphPressed = System.Drawing.Color.White;

			// Border and corner colors stay Empty, so GetPen and GetBrush on StyleColorSet return
			// null for those slots.
			var cornerColor = System.Drawing.Color.Empty;
			var borderColor = cornerColor;

			ColorSet[StyleColor.ArrowGlyphNormal] = glyphNormal;
			ColorSet[StyleColor.ArrowGlyphHot] = glyphHot;
			ColorSet[StyleColor.ArrowGlyphPressed] = glyphPressed;
			ColorSet[StyleColor.ArrowGlyphDisabled] = glyphDisabled;
			ColorSet[StyleColor.ArrowGlyphHover] = glyphNormal;

			ColorSet[StyleColor.ButtonBorderNormal] = borderColor;
			ColorSet[StyleColor.ButtonBorderHot] = borderColor;
			ColorSet[StyleColor.ButtonBorderPressed] = borderColor;
			ColorSet[StyleColor.ButtonBorderDisabled] = borderColor;
			ColorSet[StyleColor.ButtonBorderHover] = borderColor;

			ColorSet[StyleColor.ButtonCornerNormal] = cornerColor;
			ColorSet[StyleColor.ButtonCornerHot] = cornerColor;
			ColorSet[StyleColor.ButtonCornerPressed] = cornerColor;
			ColorSet[StyleColor.ButtonCornerDisabled] = cornerColor;
			ColorSet[StyleColor.ButtonCornerHover] = cornerColor;

			ColorSet[StyleColor.ThumbBorderNormal] = borderColor;
			ColorSet[StyleColor.ThumbBorderHot] = borderColor;
			ColorSet[StyleColor.ThumbBorderPressed] = borderColor;
			ColorSet[StyleColor.ThumbBorderHover] = borderColor;

			ColorSet[StyleColor.ThumbCornerNormal] = cornerColor;
			ColorSet[StyleColor.ThumbCornerHot] = cornerColor;
			ColorSet[StyleColor.ThumbCornerPressed] = cornerColor;
			ColorSet[StyleColor.ThumbCornerHover] = cornerColor;

			ColorSet[StyleColor.ThumbGripNormal] = thumbGrip;
			ColorSet[StyleColor.ThumbGripHot] = thumbGripHot;
			ColorSet[StyleColor.ThumbGripPressed] = glyphPressed;
			ColorSet[StyleColor.ThumbGripHover] = thumbGrip;
		}

		/// <summary>
		/// Each glyph is stored in base64 form, turned into a Bitmap by ImageFromBase64 and handed
		/// to the glyph table with ownership. The table disposes each one when it is replaced or
		/// cleared.
		/// </summary>
		private void FillGlyphs()
		{
			GlyphSet.Clear();

			var DownArrowImg =
				"iVBORw0KGgoAAAANSUhEUgAAAAkAAAAICAIAAACkr0Li" +
				"AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOvgAADr4B" +
				"6kKxwAAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQu" +
				"MC42/Ixj3wAAADdJREFUGFd1jEEOACAIw/j/pydIMSix" +
				"F5YCM/0xh3gTiwRRYA/o54M0c1yOEmQOB93LmZu+kLQA" +
				"TO2GepIILHMAAAAASUVORK5CYII=";

			var LeftArrowImg =
				"iVBORw0KGgoAAAANSUhEUgAAAAgAAAAJCAIAAACAMfp5" +
				"AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOvgAADr4B" +
				"6kKxwAAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQu" +
				"MC42/Ixj3wAAADpJREFUGFd1y8ENAEAIAkH7b9pDFxI/" +
				"Nx8FY/VRMTuVuNt2okcQZb+CCq7ERfw/PIIoZwtHBnzR" +
				"rfsB2TeGeg4uqtIAAAAASUVORK5CYII=";

			var RightArrowImg =
				"iVBORw0KGgoAAAANSUhEUgAAAAgAAAAJCAIAAACAMfp5" +
				"AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOvgAADr4B" +
				"6kKxwAAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQu" +
				"MC42/Ixj3wAAADtJREFUGFddjUESADAExPz/09st0VG5" +
				"YDMISdG4fzBghhtdw1ilwKT7hMEYgoRobZCtH2TjQG41" +
				"FV2kA1+/hnrDgyTyAAAAAElFTkSuQmCC";

			var UpArrowImg =
				"iVBORw0KGgoAAAANSUhEUgAAAAkAAAAICAIAAACkr0Li" +
				"AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOvgAADr4B" +
				"6kKxwAAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQu" +
				"MC42/Ixj3wAAADRJREFUGFd1ijESACAIw/r/T1fUwMFA" +
				"Fmyi3JDm5L7wYVdDJ8getjd/A3aBTrABYrKGi30AZY6G" +
				"ejqqMUoAAAAASUVORK5CYII=";

			GlyphSet.Update(StyleGlyph.ArrowLeft, ImageFromBase64(LeftArrowImg), true);
			GlyphSet.Update(StyleGlyph.ArrowRight, ImageFromBase64(RightArrowImg), true);
			GlyphSet.Update(StyleGlyph.ArrowUp, ImageFromBase64(UpArrowImg), true);
			GlyphSet.Update(StyleGlyph.ArrowDown, ImageFromBase64(DownArrowImg), true);

			var HThumbGripImg =
				"iVBORw0KGgoAAAANSUhEUgAAAAoAAAAJCAIAAACExCpE" +
				"AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOuwAADrsB" +
				"x/jUNgAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQu" +
				"MC42/Ixj3wAAABdJREFUKFNjAIIFCxb8BwNM9siUXrAA" +
				"AO94njXuNqKFAAAAAElFTkSuQmCC";

			var VThumbGripImg =
				"iVBORw0KGgoAAAANSUhEUgAAAAkAAAAKCAIAAADpZ+Pp" +
				"AAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOuwAADrsB" +
				"x/jUNgAAABh0RVh0U29mdHdhcmUAcGFpbnQubmV0IDQu" +
				"MC42/Ixj3wAAAB5JREFUKFNjwAcW4AYM/3EDvHL4ANRs" +
				"bIC+9i1YAADFpZ41SsoYdAAAAABJRU5ErkJggg==";

			// The grip images are registered like the arrows. Their single color is applied later
			// by StyleGlyphSet.GetColored.
			GlyphSet.Update(StyleGlyph.HThumbGrip, ImageFromBase64(HThumbGripImg), true);
			GlyphSet.Update(StyleGlyph.VThumbGrip, ImageFromBase64(VThumbGripImg), true);
		}

		/// <summary>
		/// GDI+ requires the stream to stay open as long as a Bitmap loaded from it is alive.
		/// Copying into a second Bitmap lets both the stream and the first bitmap be disposed here,
		/// so the returned image stands alone.
		/// </summary>
		private static System.Drawing.Image ImageFromBase64(string s)
		{
			var stream = new System.IO.MemoryStream(Convert.FromBase64String(s));
			var source = new System.Drawing.Bitmap(stream);
			var result = new System.Drawing.Bitmap(source);
			source.Dispose();
			stream.Dispose();
			return result;
		}
	}

	/// <summary>
	/// Integer style values in an array indexed by the StyleConst value. Slot 0 is never written,
	/// because the setter ignores index 0.
	/// </summary>
	public class StyleConstSet
	{
		/// <summary>
		/// The name table is read once per type. Its length sizes every instance array, so there is
		/// one slot per enum name.
		/// </summary>
		private static string[] _constNames = Enum.GetNames(typeof(StyleConst));
		private static int _count = _constNames.Length;

		/// <summary>
		/// Case-insensitive lookup of an enum name that starts at index 1, so slot 0 can never be
		/// returned as a match. Null, empty or unknown names yield false and index 0.
		/// </summary>
		private static bool TryParseConstName(string constName, out int styleConstIndex)
		{
			if (!string.IsNullOrEmpty(constName))
			{
				for (int i = 1; i < _count; i++)
					if (constName.Equals(_constNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleConstIndex = i;
						return true;
					}
			}
			styleConstIndex = 0;
			return false;
		}

		private ScrollBarStyle _sbStyle;
		private int[] _constants;

		internal StyleConstSet(ScrollBarStyle sbStyle)
		{
			_sbStyle = sbStyle;
			_constants = new int[_count];
		}

		/// <summary>
		/// The getter returns 0 for slots never set. The setter raises StyleChanged only when the
		/// stored value really changes.
		/// </summary>
		public int this [StyleConst styleConst]
		{
			get { return _constants[(int)styleConst]; }
			set
			{
				int index = (int)styleConst;

				// Negative values are clamped, so setting -5 stores 0.
				if (value < 0)
					value = 0;
				if (_constants[index] != value && index > 0)
				{
					_constants[index] = value;
					_sbStyle.NotifyStyleChanged();
				}
			}
		}

		/// <summary>
		/// Zeroes the slots without notifying. Callers run it inside an update batch or during
		/// Dispose.
		/// </summary>
		internal void Clear()
		{
			Array.Clear(_constants, 0, _count);
		}
	}

	/// <summary>
	/// Each slot has three sources: a plain color, an explicit Brush, or a theme brush. Setting one
	/// clears the others, and GetBrush tries them in the order cached brush, color, theme brush.
	/// </summary>
	public class StyleBrushSet
	{
		private static string[] _brushNames = Enum.GetNames(typeof(StyleBrush));
		private static int _count = _brushNames.Length;

		private static bool TryParseBrushName(string brushName, out int styleBrushIndex)
		{
			if (!string.IsNullOrEmpty(brushName))
			{
				for (int i = 1; i < _count; i++)
					if (brushName.Equals(_brushNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleBrushIndex = i;
						return true;
					}
			}
			styleBrushIndex = 0;
			return false;
		}

		private ScrollBarStyle _sbStyle;
		/// <summary>
		/// These three arrays run in parallel by StyleBrush index. _brushes caches what GetBrush
		/// returns and is owned by this set, so replaced entries are disposed.
		/// </summary>
		private System.Drawing.Color[] _colors;
		private C1.Win.Themes.Shared.ThemeBrushBase[] _themeBrushes;
		private System.Drawing.Brush[] _brushes;

		internal StyleBrushSet(ScrollBarStyle sbStyle)
		{
			_sbStyle = sbStyle;
			_colors = new System.Drawing.Color[_count];
			_themeBrushes = new C1.Win.Themes.Shared.ThemeBrushBase[_count];
			_brushes = new System.Drawing.Brush[_count];
		}

		public System.Drawing.Color GetColor(StyleBrush styleBrush)
		{
			return _colors[(int)styleBrush];
		}

		/// <summary>
		/// Changing the color drops the theme brush and disposes the cached brush, so the next
		/// GetBrush builds a new SolidBrush from the color. Setting the same color again, or any
		/// color on index 0, does nothing.
		/// </summary>
		public void SetColor(StyleBrush styleBrush, System.Drawing.Color color)
		{
			int index = (int)styleBrush;

			if (_colors[index] != color && index > 0)
			{
				_colors[index] = color;
				_themeBrushes[index] = null;
				System.Drawing.Brush brush = _brushes[index];
				if (brush != null)
				{
					_brushes[index] = null;
					brush.Dispose();
				}
				_sbStyle.NotifyStyleChanged();
			}
		}

		/// <summary>
		/// The set takes ownership of the given brush: the previous brush is disposed once it is
		/// replaced, and Clear disposes this one. A SolidBrush also records its color, so GetColor
		/// stays meaningful. Any other brush type leaves the color Empty.
		/// </summary>
		public void SetBrush(StyleBrush styleBrush, System.Drawing.Brush brush)
		{
			int index = (int)styleBrush;
			System.Drawing.Brush prevBrush = _brushes[index];

			if (!object.ReferenceEquals(prevBrush, brush) && index > 0)
			{
				var solidBrush = brush as System.Drawing.SolidBrush;
				_colors[index] = (solidBrush != null ? solidBrush.Color : System.Drawing.Color.Empty);
				_themeBrushes[index] = null;
				_brushes[index] = brush;
				if (prevBrush != null)
					prevBrush.Dispose();
				_sbStyle.NotifyStyleChanged();
			}
		}

		/// <summary>
		/// A theme brush replaces any color or cached brush in the slot. IsBrushesEqual decides
		/// whether anything changed, so an equal theme brush causes no notification.
		/// </summary>
		internal void SetThemeBrush(StyleBrush styleBrush, C1.Win.Themes.Shared.ThemeBrushBase themeBrush)
		{
			int index = (int)styleBrush;

			if (!C1.Win.Themes.Shared.ThemeBrushBase.IsBrushesEqual(_themeBrushes[index], themeBrush))
			{
				_colors[index] = System.Drawing.Color.Empty;
				System.Drawing.Brush brush = _brushes[index];
				if (brush != null)
				{
					_brushes[index] = null;
					brush.Dispose();
				}
				_themeBrushes[index] = themeBrush;
				_sbStyle.NotifyStyleChanged();
			}
		}

		/// <summary>
		/// A cached brush wins. Otherwise a SolidBrush is built from a non-empty color and cached.
		/// Otherwise a theme brush that does not depend on the rectangle is asked once and its
		/// result cached. Null comes back when the slot has none of these.
		/// </summary>
		public System.Drawing.Brush GetBrush(StyleBrush styleBrush, System.Drawing.Rectangle brushRect)
		{
			int index = (int)styleBrush;
			System.Drawing.Brush brush = _brushes[index];

			if (brush != null)
				return brush;

			System.Drawing.Color color = _colors[index];

			if (!color.IsEmpty)
			{
				brush = new System.Drawing.SolidBrush(color);
				_brushes[index] = brush;
				return brush;
			}

			var themeBrush = _themeBrushes[index];

			if (themeBrush != null)
			{
				if (!themeBrush.DependOnRect())
				{
					brush = themeBrush.GetBrush(System.Drawing.Rectangle.Empty);
					_brushes[index] = brush;
					return brush;
				}
				// A rectangle-dependent brush is built for every call and is not stored, so this
				// set never disposes it. The rectangle grows by one pixel on each side, so
				// (10,10,20,20) becomes (9,9,22,22).
				brushRect.Inflate(1, 1);
				return themeBrush.GetBrush(brushRect);
			}

			return null;
		}

		/// <summary>
		/// Resets every slot except 0 and disposes the cached brushes, without raising
		/// StyleChanged.
		/// </summary>
		internal void Clear()
		{
			for (int i = 1; i < _count; i++)
			{
				_colors[i] = System.Drawing.Color.Empty;
				_themeBrushes[i] = null;
				System.Drawing.Brush brush = _brushes[i];
				if (brush != null)
				{
					_brushes[i] = null;
					brush.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Colors by StyleColor index, with one Pen and one SolidBrush per slot built on first request
	/// and reused until the color changes or Clear runs.
	/// </summary>
	public class StyleColorSet
	{
		private static string[] _colorNames = Enum.GetNames(typeof(StyleColor));
		private static int _count = _colorNames.Length;

		private static bool TryParseColorName(string colorName, out int styleColorIndex)
		{
			if (!string.IsNullOrEmpty(colorName))
			{
				for (int i = 1; i < _count; i++)
					if (colorName.Equals(_colorNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleColorIndex = i;
						return true;
					}
			}
			styleColorIndex = 0;
			return false;
		}

		private ScrollBarStyle _sbStyle;
		private System.Drawing.Color[] _colors;
		private System.Drawing.Brush[] _brushes;
		private System.Drawing.Pen[] _pens;

		internal StyleColorSet(ScrollBarStyle sbStyle)
		{
			_sbStyle = sbStyle;
			_colors = new System.Drawing.Color[_count];
			_brushes = new System.Drawing.Brush[_count];
			_pens = new System.Drawing.Pen[_count];
		}

		/// <summary>
		/// The setter disposes the cached pen and brush, so they are rebuilt in the new color on
		/// next use. Index 0 and unchanged values are ignored.
		/// </summary>
		public System.Drawing.Color this [StyleColor styleColor]
		{
			get { return _colors[(int)styleColor]; }
			set
			{
				int index = (int)styleColor;

				if (_colors[index] != value && index > 0)
				{
					_colors[index] = value;
					System.Drawing.Brush brush = _brushes[index];
					if (brush != null)
					{
						_brushes[index] = null;
						brush.Dispose();
					}
					System.Drawing.Pen pen = _pens[index];
					if (pen != null)
					{
						_pens[index] = null;
						pen.Dispose();
					}
					_sbStyle.NotifyStyleChanged();
				}
			}
		}

		/// <summary>
		/// Returns null for an Empty color. Otherwise it returns the same cached Pen on every call,
		/// which stays owned by this set.
		/// </summary>
		public System.Drawing.Pen GetPen(StyleColor styleColor)
		{
			int index = (int)styleColor;
			System.Drawing.Pen result = _pens[index];

			if (result == null)
			{
				System.Drawing.Color color = _colors[index];
				if (!color.IsEmpty)
				{
					result = new System.Drawing.Pen(color);
					_pens[index] = result;
				}
			}
			return result;
		}

		/// <summary>
		/// Works the same way as GetPen, but caches a SolidBrush instead of a pen.
		/// </summary>
		public System.Drawing.Brush GetBrush(StyleColor styleColor)
		{
			int index = (int)styleColor;
			System.Drawing.Brush result = _brushes[index];

			if (result == null)
			{
				System.Drawing.Color color = _colors[index];
				if (!color.IsEmpty)
				{
					result = new System.Drawing.SolidBrush(color);
					_brushes[index] = result;
				}
			}
			return result;
		}

		/// <summary>
		/// Empties every slot except 0 and disposes both caches, without notifying.
		/// </summary>
		internal void Clear()
		{
			for (int i = 1; i < _count; i++)
			{
				_colors[i] = System.Drawing.Color.Empty;
				System.Drawing.Brush brush = _brushes[i];
				if (brush != null)
				{
					_brushes[i] = null;
					brush.Dispose();
				}
				System.Drawing.Pen pen = _pens[i];
				if (pen != null)
				{
					_pens[i] = null;
					pen.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Glyph images by StyleGlyph index, plus a cache of single-color copies keyed by glyph and RGB
	/// color.
	/// </summary>
	public class StyleGlyphSet
	{
		private static string[] _glyphNames = Enum.GetNames(typeof(StyleGlyph));
		private static int _count = _glyphNames.Length;

		private static bool TryParseGlyphName(string glyphName, out int styleGlyphIndex)
		{
			if (!string.IsNullOrEmpty(glyphName))
			{
				for (int i = 1; i < _count; i++)
					if (glyphName.Equals(_glyphNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleGlyphIndex = i;
						return true;
					}
			}
			styleGlyphIndex = 0;
			return false;
		}

		private ScrollBarStyle _sbStyle;
		private System.Drawing.Image[] _glyphs;
		/// <summary>
		/// One bit per slot: when set, the image is disposed by this set once replaced or cleared.
		/// </summary>
		private System.Collections.BitArray _owns;
		/// <summary>
		/// Per-glyph pixel buffer built by PrepareScan on the first GetColored call, with the glyph
		/// size stored in _sizes at the same time. Resetting a slot here forces a rebuild from the
		/// current image.
		/// </summary>
		private int[][] _scans;
		private System.Drawing.Size[] _sizes;
		/// <summary>
		/// Colored glyphs, owned and disposed by this set. A change to any single glyph clears the
		/// whole cache.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Drawing.Image> _coloredCache = new System.Collections.Generic.Dictionary<int, System.Drawing.Image>();

		internal StyleGlyphSet(ScrollBarStyle sbStyle)
		{
			_sbStyle = sbStyle;
			_glyphs = new System.Drawing.Image[_count];
			_owns = new System.Collections.BitArray(_count, false);
			_scans = new int[_count][];
			_sizes = new System.Drawing.Size[_count];
		}

		public System.Drawing.Image this [StyleGlyph styleGlyph]
		{
			get { return _glyphs[(int)styleGlyph]; }
		}

		/// <summary>
		/// Stores an image and whether this set should dispose it. Null is never treated as owned.
		/// </summary>
		public void Update(StyleGlyph styleGlyph, System.Drawing.Image img, bool owns)
		{
			int index = (int)styleGlyph;

			if (index > 0)
			{
				System.Drawing.Image prevImg = _glyphs[index];
				bool prevOwns = _owns[index];
				// The ownership bit is updated even when the same image is passed again, so a
				// repeated call can change only who disposes it.
				_owns[index] = owns && img != null;

				// A new image drops every cached tinted glyph and this slot's scan buffer. The
				// previous image is disposed only if it was owned.
				if (!object.ReferenceEquals(prevImg, img))
				{
					_glyphs[index] = img;
					if (_coloredCache.Count > 0)
						ClearColoredCache();
					_scans[index] = null;
					if (prevOwns)
						prevImg.Dispose();
					_sbStyle.NotifyStyleChanged();
				}
			}
		}

		/// <summary>
		/// Returns null for an Empty color or a missing glyph, and nothing is cached in those
		/// cases. Otherwise it returns a cached bitmap owned by this set, so callers must not
		/// dispose it.
		/// </summary>
		public System.Drawing.Image GetColored(StyleGlyph styleGlyph, System.Drawing.Color foreColor)
		{
			if (foreColor.IsEmpty)
				return null;

			int index = (int)styleGlyph;
			// Alpha is dropped from the color, and the glyph index fills the top byte of the key.
			// For index 3 and color 0x606060 the key is 0x03606060, so colors that differ only in
			// alpha share one entry.
			int c = foreColor.ToArgb() & 0xFFFFFF;
			int key = (index << 24) | c;

			System.Drawing.Image img;
			if (!_coloredCache.TryGetValue(key, out img))
			{
				img = _glyphs[index];
				if (img != null)
				{
					int[] scan = _scans[index];
					if (scan == null)
					{
						int w = img.Width;
						int h = img.Height;
						_sizes[index] = new System.Drawing.Size(w, h);
						scan = PrepareScan(img, w, h);
						_scans[index] = scan;
					}
					img = GenerateColoredGlyph(scan, c, _sizes[index]);
					_coloredCache.Add(key, img);
				}
			}
			return img;
		}

		/// <summary>
		/// Returns the size recorded with the scan buffer when one exists, otherwise the live image
		/// size, or Size.Empty when the slot is empty.
		/// </summary>
		public System.Drawing.Size GetSize(StyleGlyph styleGlyph)
		{
			int index = (int)styleGlyph;

			if (_scans[index] != null)
				return _sizes[index];
			System.Drawing.Image img = _glyphs[index];
			if (img != null)
				return new System.Drawing.Size(img.Width, img.Height);
			return System.Drawing.Size.Empty;
		}

		/// <summary>
		/// Disposes the tinted copies and the owned images, then resets every ownership bit. No
		/// StyleChanged is raised.
		/// </summary>
		internal void Clear()
		{
			if (_coloredCache.Count > 0)
				ClearColoredCache();
			for (int i = 1; i < _count; i++)
			{
				_scans[i] = null;
				System.Drawing.Image img = _glyphs[i];
				_glyphs[i] = null;
				if (_owns[i])
					img.Dispose();
			}
			_owns.SetAll(false);
		}
	
		/// <summary>
		/// Disposes each cached bitmap before emptying the dictionary, because the cache owns them.
		/// </summary>
		private void ClearColoredCache()
		{
			foreach (var kv in _coloredCache)
			{
				if (kv.Value != null)
					kv.Value.Dispose();
			}
			_coloredCache.Clear();
		}

		/// <summary>
		/// Turns an image into one int per pixel whose top byte is 255 minus the source red
		/// channel. That value serves as the alpha for tinting, and the lower bytes are ignored.
		/// Redrawing into a new 32bpp ARGB bitmap first gives every source image the same byte
		/// layout.
		/// </summary>
		private static int[] PrepareScan(System.Drawing.Image srcImage, int w, int h)
		{
			int total = w * h;
			int [] scan = new int[total];
			const System.Drawing.Imaging.PixelFormat pf =
				System.Drawing.Imaging.PixelFormat.Format32bppArgb;
			var bitmap = new System.Drawing.Bitmap(w, h, pf);
			using (var gr = System.Drawing.Graphics.FromImage(bitmap))
				gr.DrawImage(srcImage, 0, 0, w, h);
			var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, w, h),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, pf);
			System.Runtime.InteropServices.Marshal.Copy(data.Scan0, scan, 0, total);
			bitmap.UnlockBits(data);
			bitmap.Dispose();
			// Inverting and shifting left by 8 moves the inverted red byte into the alpha
			// position. A black pixel 0xFF000000 becomes 0xFFFFFF00, which is fully opaque, and a
			// white pixel 0xFFFFFFFF becomes 0, which is fully transparent.
			for (int i = 0; i < total; i++)
				scan[i] = (~scan[i]) << 8;
			return scan;
		}

		/// <summary>
		/// Keeps each pixel's alpha byte and puts the RGB color below it, then writes the result
		/// into a new 32bpp bitmap. The scan buffer is rewritten in place, which works because only
		/// its top byte is read: tinting with 0x606060 turns 0xFFFFFF00 into 0xFF606060.
		/// </summary>
		private static System.Drawing.Image GenerateColoredGlyph(int[] scan, int c, System.Drawing.Size sz)
		{
			int total = sz.Width * sz.Height;
			for (int i = 0; i < total; i++)
				scan[i] = (scan[i] & unchecked((int)0xFF000000)) | c;

			const System.Drawing.Imaging.PixelFormat pf =
				System.Drawing.Imaging.PixelFormat.Format32bppArgb;
			var result = new System.Drawing.Bitmap(sz.Width, sz.Height, pf);
			var data = result.LockBits(new System.Drawing.Rectangle(0, 0, sz.Width, sz.Height),
				System.Drawing.Imaging.ImageLockMode.WriteOnly, pf);
			System.Runtime.InteropServices.Marshal.Copy(scan, 0, data.Scan0, total);
			result.UnlockBits(data);
			return result;
		}
	}
}
