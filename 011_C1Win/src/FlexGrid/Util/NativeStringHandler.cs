using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid.Util
{
	/// <summary>
	/// Draws the text of a cell with the text a search found in it on a highlighted background, with
	/// GDI (TextRenderer) or GDI+ (Graphics.DrawString).
	/// </summary>
	internal class NativeStringHandler : IDisposable
	{
		private Graphics _g;

		internal NativeStringHandler(Graphics g)
		{
			_g = g;
		}

		/// <summary>
		/// Finds the searched text in a string, from a start index (or anywhere when it is negative).
		/// </summary>
		private static int Find(string str, string search, int startSearchIndex)
		{
			if (string.IsNullOrEmpty(search) || string.IsNullOrEmpty(str))
				return -1;
			// A match exactly at startSearchIndex is used only when it fits inside the string;
			// otherwise the first match anywhere is used, ignoring case.
			if (startSearchIndex >= 0 && startSearchIndex + search.Length <= str.Length
				&& string.Compare(str, startSearchIndex, search, 0, search.Length, StringComparison.InvariantCultureIgnoreCase) == 0)
				return startSearchIndex;
			return str.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
		}

		internal void DrawSearchedStringGDI(Rectangle r, string str, string search, Font font, TextFormatFlags flags, Color foreColor, Color searchBackColor, int startSearchIndex)
		{
			int i = Find(str, search, startSearchIndex);
			// With WordBreak the text may wrap, so a single-line measure cannot place the
			// highlight and only the text is drawn.
			if (i >= 0 && (flags & TextFormatFlags.WordBreak) == 0)
			{
				// Alignment flags are dropped and NoPadding added so the sizes are of the text
				// alone; x and y below place the text by alignment instead.
				TextFormatFlags measure = (flags & ~(TextFormatFlags.HorizontalCenter | TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.Bottom)) | TextFormatFlags.NoPadding;
				Size whole = TextRenderer.MeasureText(_g, str, font, r.Size, measure);
				Size before = i > 0 ? TextRenderer.MeasureText(_g, str.Substring(0, i), font, r.Size, measure) : Size.Empty;
				Size match = TextRenderer.MeasureText(_g, str.Substring(i, search.Length), font, r.Size, measure);
				int x = r.X;
				// For example, with r.Right 200 and a text width of 80, the text starts at 120 and
				// the highlight at 120 + before.Width.
				if ((flags & TextFormatFlags.Right) != 0) x = r.Right - whole.Width;
				else if ((flags & TextFormatFlags.HorizontalCenter) != 0) x = r.X + (r.Width - whole.Width) / 2;
				int y = r.Y;
				if ((flags & TextFormatFlags.Bottom) != 0) y = r.Bottom - whole.Height;
				else if ((flags & TextFormatFlags.VerticalCenter) != 0) y = r.Y + (r.Height - whole.Height) / 2;
				// The highlight is clipped to the cell and filled before DrawText so the text
				// paints over it.
				using (Brush b = new SolidBrush(searchBackColor))
					_g.FillRectangle(b, Rectangle.Intersect(r, new Rectangle(x + before.Width, y, match.Width, whole.Height)));
			}
			TextRenderer.DrawText(_g, str, font, r, foreColor, flags);
		}

		internal void DrawSearchedStringGDIPlus(RectangleF r, string str, string search, Font font, StringFormat format, Brush foreBrush, Brush searchBrush, int startSearchIndex)
		{
			int i = Find(str, search, startSearchIndex);
			// A null searchBrush draws the text without a highlight.
			if (i >= 0 && searchBrush != null)
			{
				using (StringFormat sf = new StringFormat(format))
				{
					sf.SetMeasurableCharacterRanges(new[] { new CharacterRange(i, search.Length) });
					// Each measured region is disposed after it is filled; the highlight is filled
					// before DrawString.
					foreach (Region region in _g.MeasureCharacterRanges(str, font, r, sf))
					{
						_g.FillRegion(searchBrush, region);
						region.Dispose();
					}
				}
			}
			_g.DrawString(str, font, foreBrush, r, format);
		}

		public void Dispose()
		{
			// The Graphics is not disposed here; it stays with the caller.
			_g = null;
		}
	}
}
