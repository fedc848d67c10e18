/*
 * Represents one line of a text map as a list of characters, with its position and extents in the
 * rotated frame, and answers geometric queries against it. HitTest checks a point against the line
 * box and, on a miss, updates a shared nearest-line record. GetCharAt, GetCoords and GetText map
 * points and character ranges to character indexes, page quadrilaterals and map text. GetPoint
 * turns rotated-frame offsets from the line start into page points using the paragraph layer's
 * angle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.Pdf.Recognition.TextMap
{
	internal class Line : List<Char>, ITextLine
	{
		public Paragraph Paragraph;
		// before rotation
		public PointF Position;
		public PointF PositionR;
		public float ToTopEdgeR;
		public float ToBottomEdgeR;
		public float WidthR;
		// text
		public int TextIndex;
		public int TextLength;

		private PointF GetPoint(float x, float y)
		{
			return GrapeCity.Documents.Common.Util.RotatePoint(x, y, Paragraph.Layer.Cos, Paragraph.Layer.Sin, Position.X, Position.Y);
		}

		/// <summary>
		/// Returns true only when pt lies inside the box spanning l to r and t to b; otherwise the
		/// line competes for one of four slots in fntli, where -1 marks an empty slot and the
		/// smaller distance wins.
		/// </summary>
		public bool HitTest(int lineIndex, PointF pt, ref Map.FindNearestTextLineInfo fntli)
		{
			float l = PositionR.X;
			float t = PositionR.Y - ToTopEdgeR;
			float r = PositionR.X + WidthR;
			float  GetDistanceX()
			{
				if (FC.L(pt.X, l))
				{
					return l - pt.X;
				}
				else if (FC.G(pt.X, r))
				{
					return pt.X - r;
				}
				return 0;
			}
			float b = PositionR.Y + ToBottomEdgeR;
			float d;
			if (FC.L(pt.Y, t))
			{
				float dX = GetDistanceX();
				d = t - pt.Y;
				// Lines above or below the point are ranked by vertical gap first, and the
				// horizontal gap from GetDistanceX, which is zero when pt.X lies within the line,
				// breaks ties.
				if ((fntli.BottomLI == -1) || FC.G(fntli.BottomVDist, d) ||
					(FC.EQ(fntli.BottomVDist, d) && FC.G(fntli.BottomHDist, dX)))
				{
					fntli.BottomLI = lineIndex;
					fntli.BottomVDist = d;
					fntli.BottomHDist = dX;
				}
				return false;
			}
			else if (FC.G(pt.Y, b))
			{
				float dX = GetDistanceX();
				d = pt.Y - b;
				if ((fntli.TopLI == -1) || FC.G(fntli.TopVDist, d) ||
					(FC.EQ(fntli.TopVDist, d) && FC.G(fntli.TopHDist, dX)))
				{
					fntli.TopLI = lineIndex;
					fntli.TopVDist = d;
					fntli.TopHDist = dX;
				}
				return false;
			}
			else
			{
				if (FC.L(pt.X, l))
				{
					d = l - pt.X;
					if ((fntli.RightLI == -1) || FC.G(fntli.RightDist, d))
					{
						fntli.RightLI = lineIndex;
						fntli.RightDist = d;
					}
					return false;
				}
				else if (FC.G(pt.X, r))
				{
					d = pt.X - r;
					if ((fntli.LeftLI == -1) || FC.G(fntli.LeftDist, d))
					{
						fntli.LeftLI = lineIndex;
						fntli.LeftDist = d;
					}
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		public void GetCharAt(PointF pt, out int charIndex, out bool isTrailing, out Quadrilateral bounds)
		{
			float x;
			float w = 0;
			if (FC.LEQ(pt.X, PositionR.X))
			{
				charIndex = 0;
				isTrailing = false;
				x = PositionR.X;
				w = this[0].WidthR;
			}
			else
			{
				x = PositionR.X;
				isTrailing = false;
				// Walks the characters accumulating x. For widths 10 and 10 from x 0 with pt.X 14,
				// the first character fails both tests and x becomes 10; 14 is within 10 plus 5,
				// so the result is index 1, not trailing.
				for (charIndex = 0; charIndex < Count; charIndex++)
				{
					w = this[charIndex].WidthR;
					if (FC.LEQ(pt.X, x + w / 2))
					{
						isTrailing = false;
						break;
					}
					else if (FC.LEQ(pt.X, x + w))
					{
						isTrailing = true;
						break;
					}
					x += w;
				}
				// Past the end, the last character is returned as trailing, and x is recomputed
				// from the line width.
				if (charIndex >= Count)
				{
					charIndex = Count - 1;
					isTrailing = true;
					w = this[charIndex].WidthR;
					x = PositionR.X + WidthR - w;
				}
			}
			bounds = new Quadrilateral(
				GetPoint(x - PositionR.X, ToBottomEdgeR),
				GetPoint(x - PositionR.X, -ToTopEdgeR),
				GetPoint(x - PositionR.X + w, -ToTopEdgeR),
				GetPoint(x - PositionR.X + w, ToBottomEdgeR)
			);
		}

		public int GetCharIndexByTextIndex(int textIndex)
		{
			int n = Count;
			int index = 0;
			for (int charIndex=0; charIndex < n; charIndex++)
			{
				int len = this[charIndex].Length;
				// textIndex counts from the line's first character, not from the start of the map
				// text. With lengths 1 and 2, index 2 falls in character 1, and an index past the
				// end gives -1.
				if (textIndex <= index + len - 1)
				{
					return charIndex;
				}
				index += len;
			}
			return -1;
		}

		public Quadrilateral GetCoords(int startIndex, int length)
		{
			float l = 0;
			for (int i=0; i< startIndex; i++)
			{
				l += this[i].WidthR;
			}
			float r = l;
			for (int i=0; i< length; i++)
			{
				r += this[startIndex + i].WidthR;
			}
			return new Quadrilateral(
				GetPoint(l, ToBottomEdgeR),
				GetPoint(l, -ToTopEdgeR),
				GetPoint(r, -ToTopEdgeR),
				GetPoint(r, ToBottomEdgeR)
			);
		}

		public Quadrilateral GetCoords()
		{
			return new Quadrilateral(
				GetPoint(0, ToBottomEdgeR),
				GetPoint(0, -ToTopEdgeR),
				GetPoint(WidthR, -ToTopEdgeR),
				GetPoint(WidthR, ToBottomEdgeR)
			);
		}

		public string GetText(int startIndex, int length)
		{
			int index = this[startIndex].Index;
			int len = this[startIndex].Length;
			// A length of -1 takes every character up to the end; the span is read as one
			// contiguous substring from the start character's Index.
			int n = length == -1 ? Count - 1 : startIndex + length - 1; 
			for (int i = startIndex + 1; i<=n; i++)
			{
				len += this[i].Length;
			}
			return Map.Text.Substring(index, len);
		}

		public Map Map => Paragraph.Map;

		public string Text => Map.Text.Substring(TextIndex, TextLength);

		ITextParagraph ITextLine.Paragraph => Paragraph;

		ITextChar IReadOnlyList<ITextChar>.this[int index] => this[index];

		IEnumerator<ITextChar> IEnumerable<ITextChar>.GetEnumerator() => ((IEnumerable<Char>)this).GetEnumerator();
	}
}
