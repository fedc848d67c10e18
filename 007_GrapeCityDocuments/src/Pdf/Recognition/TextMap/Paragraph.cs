/*
 * A group of lines on one layer that owns a span of its map's `Text`. It returns that span by
 * slicing `Map.Text` with `TextIndex`/`TextLength`. It also computes a bounding quadrilateral by
 * measuring the lines in the layer's rotated frame and rotating the corners back onto the page
 * with the layer's cos and sin. Both `Map` and `Layer` must be set before use, and `GetCoords`
 * needs at least one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf.TextMap;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Recognition.TextMap
{
	internal class Paragraph : List<Line>, ITextParagraph
	{
		public Map Map;
		public Layer Layer;

        public int TextIndex;
        public int TextLength;

		/// <summary>
		/// Takes the horizontal extent over all lines in rotated coordinates, the top edge from the
		/// first line and the bottom edge from the last. Each corner is expressed relative to that
		/// line's `PositionR.X` and rotated about its page `Position`.
		/// </summary>
		public Quadrilateral GetCoords()
        {
			var first = this[0];
			var last = this[Count - 1];
			float l = first.PositionR.X;
			float r = l + first.WidthR;
			for(int i = 1; i < Count; i++)
            {
				var line = this[i];
				l = Math.Min(l, line.PositionR.X);
				r = Math.Max(r, line.PositionR.X + line.WidthR);
            }

			var cos = Layer.Cos;
			var sin = Layer.Sin;
			return new Quadrilateral
			(
				GrapeCity.Documents.Common.Util.RotatePoint(l - last.PositionR.X, last.ToBottomEdgeR, cos, sin, last.Position.X, last.Position.Y),
				GrapeCity.Documents.Common.Util.RotatePoint(l - first.PositionR.X, -first.ToTopEdgeR, cos, sin, first.Position.X, first.Position.Y),
				GrapeCity.Documents.Common.Util.RotatePoint(r - first.PositionR.X, -first.ToTopEdgeR, cos, sin, first.Position.X, first.Position.Y),
				GrapeCity.Documents.Common.Util.RotatePoint(r - last.PositionR.X, last.ToBottomEdgeR, cos, sin, last.Position.X, last.Position.Y)
			);
		}

        public string GetText()
        {
			return Map.Text.Substring(TextIndex, TextLength);
        }

        ITextLine IReadOnlyList<ITextLine>.this[int index]
		{
			get
			{
				return this[index];
			}
		}

		IEnumerator<ITextLine> IEnumerable<ITextLine>.GetEnumerator()
		{
			return (IEnumerator<ITextLine>)GetEnumerator();
		}
	}
}
