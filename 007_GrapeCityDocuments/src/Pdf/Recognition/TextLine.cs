/*
 * Holds the tokens of one text line and derives its edges, page-space quadrilateral, rotated-frame
 * box, largest font height and concatenated text. Each of these reads First or Last, so a line
 * must contain at least one token. Left comes from First and right from Last, so the tokens are
 * expected in order along the line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Recognition
{
	internal class TextLine: List<TextToken>, ITextTokenOwner
	{
		public ITextLineOwner Owner;

		/// <summary>
		/// Both start as NaN and Clone copies them as-is.
		/// </summary>
		public float BaseLineR = float.NaN;
		public float BaseLineVR = float.NaN;

		public TextLine Clone()
		{
			TextLine dest = new TextLine();
			dest.BaseLineR = this.BaseLineR;
			dest.BaseLineVR = this.BaseLineVR;
			dest.Owner = this.Owner;
			foreach (TextToken tok in this)
			{
				TextToken tok1 = tok.Clone();
				tok1.Owner = dest;
				dest.Add(tok1);
			}
			return dest;
		}

		public float GetLeftR()
		{
			return this.First.PositionR.X;
		}

		public float GetRightR()
		{
			TextToken last = Last;
			return last.PositionR.X + last.GetSizeR();
		}

		public Quadrilateral GetBounds()
		{
			// Rotates the local offset (x, y) by the layer angle and adds it to the first token's
			// unrotated position, turning a rotated-frame offset into a page point.
			PointF GetPoint(float x, float y)
			{
				float cos = Owner.TextLayer.Cos;
				float sin = Owner.TextLayer.Sin;
				return new PointF(
					First.Position.X + x * cos - y * sin,
					First.Position.Y + y * cos + x * sin
				);
			}
			// Tracks the token whose edge reaches highest and the one reaching lowest, keeping
			// each one's baseline so that the edge distance is measured from that token.
			float topEdge = First.PositionR.Y - First.ToTopEdgeR;
			float topBase = First.PositionR.Y;
			float bottomEdge = First.PositionR.Y + First.ToBottomEdgeR;
			float bottomBase = First.PositionR.Y;
			for (int i=1; i<Count; i++)
			{
				TextToken tok =this[i];
				float tt = tok.PositionR.Y - tok.ToTopEdgeR;
				if (tt < topEdge)
				{
					topEdge = tt;
					topBase = tok.PositionR.Y;
				}
				float tb = tok.PositionR.Y + tok.ToBottomEdgeR;
				if (tb > bottomEdge)
				{
					bottomEdge = tb;
					bottomBase = tok.PositionR.Y;
				}
			}
			// dy is the bottom edge distance and dy1 the negated top edge distance of those
			// tokens; the corners run bottom-left, top-left, top-right, bottom-right from First's
			// origin.
			float dy = bottomEdge - bottomBase;
			float dy1 = -(topBase - topEdge);
			float dx = GetRightR() - First.PositionR.X;
			return new Quadrilateral(GetPoint(0, dy), GetPoint(0, dy1), GetPoint(dx, dy1), GetPoint(dx, dy));
		}

		public float GetMaxFontSizeY()
		{
			float res = First.Attrs.FontSizeY;
			for (int i = 1; i < Count; i++)
			{
				res = Math.Max(res, this[i].Attrs.FontSizeY);
			}
			return res;
		}

		public RectangleF GetBoundsR()
		{
			RectangleF b = First.GetBoundsR();
			float l = b.Left;
			float t = b.Top;
			float bt = b.Bottom;
			for (int i = 1; i < Count; i++)
			{
				b = this[i].GetBoundsR();
				t = Math.Min(t, b.Top);
				bt = Math.Max(bt, b.Bottom);
			}
			// The right edge is taken from Last alone.
			return RectangleF.FromLTRB(l, t, Last.GetBoundsR().Right, bt);
		}

		public string GetText()
		{
			StringBuilder text = new StringBuilder(Count);
			text.Append(this.First.GetText());
			for (int i=1; i<Count; i++)
			{
				text.Append(this[i].GetText());
			}
			return text.ToString();
		}

		public override string ToString()
		{
			return GetText();
		}

		public TextToken First => this[0];

		public TextToken Last => this[Count - 1];

		ITextLayer ITextTokenOwner.TextLayer => Owner?.TextLayer;
	}


}
