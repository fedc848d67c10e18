/*
 * Groups text lines into a cluster owned by a text layer and aggregates over them: deep copy,
 * largest font height, smallest operator index, combined bounds in page and rotated coordinates,
 * and joined text. Every aggregate except GetMinOperatorIndex starts from First, so the cluster
 * must hold at least one line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Recognition
{
	// Группа строк, лежащих одна за другой в столбце (или близко к тому)
	internal class TextCluster : List<TextLine>, ITextLineOwner
	{
		public TextLayer Owner;

		public TextCluster Clone()
		{
			// The lines are cloned and re-owned by the copy, but Owner still points at the source
			// layer until a caller such as TextLayer.Clone replaces it.
			TextCluster dest = new TextCluster();
			dest.Owner = Owner;
			foreach (TextLine src in this)
			{
				TextLine ln = src.Clone();
				ln.Owner = dest;
				dest.Add(ln);
			}
			return dest;
		}

		public float GetMaxFontSizeY()
		{
			float res = First.GetMaxFontSizeY();
			for (int i=1; i< Count; i++)
			{
				res = Math.Max(res, this[i].GetMaxFontSizeY());
			}
			return res;
		}

		public int GetMinOperatorIndex()
		{
			// Stays int.MaxValue when no line holds a token.
			int res = int.MaxValue;
			foreach (var line in this)
			{
				foreach (var tok in line)
				{
					res = Math.Min(res, tok.OperatorIndex);
				}
			}
			return res;
		}

		public RectangleF GetBounds()
		{
			// Unions the axis-aligned boxes of each line's page-space quadrilateral, so the result
			// is in page coordinates, whereas GetBoundsR unions boxes in the rotated frame.
			RectangleF b = First.GetBounds().ToRect();
			float l = b.Left;
			float t = b.Top;
			float r = b.Right;
			float bt = b.Bottom;
			for (int i=1; i<Count; i++)
			{
				b = this[i].GetBounds().ToRect();
				l = Math.Min(l, b.Left);
				t = Math.Min(t, b.Top);
				r = Math.Max(r, b.Right);
				bt = Math.Max(bt, b.Bottom);
			}
			return RectangleF.FromLTRB(l, t, r, bt);
		}

		public RectangleF GetBoundsR()
		{
			RectangleF b = First.GetBoundsR();
			float l = b.Left;
			float t = b.Top;
			float r = b.Right;
			float bt = b.Bottom;
			for (int i = 1; i < Count; i++)
			{
				b = this[i].GetBoundsR();
				l = Math.Min(l, b.Left);
				t = Math.Min(t, b.Top);
				r = Math.Max(r, b.Right);
				bt = Math.Max(bt, b.Bottom);
			}
			return RectangleF.FromLTRB(l, t, r, bt);
		}

		public string GetText()
		{
			StringBuilder text = new StringBuilder();
			// Lines are joined with one space, so lines "ab" and "cd" give "ab cd".
			text.Append(First.GetText());
			for (int i=1; i<Count; i++)
			{
				text.Append(' ');  // delimiter image (missing space)
				text.Append(this[i].GetText());
			}
			return text.ToString();
		}

		public override string ToString()
		{
			return GetText();
		}

		public TextLine First => this[0];

		public TextLine Last => this[Count - 1];

		ITextLayer ITextLineOwner.TextLayer => Owner;
	}
}
