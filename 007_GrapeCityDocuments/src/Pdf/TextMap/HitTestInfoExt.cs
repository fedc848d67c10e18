/*
 * Provides text-map position helpers: a caret extension on HitTestInfo, a line and character
 * position, and value-type line fragments that TextMapFragment collects and compares element by
 * element.
 */
using System;
using System.Collections.Generic;
using C1.Win.Document;
using C1.Win.Interop;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Pdf.TextMap
{
	internal static class HitTestInfoExt
	{
		public static C1CaretCoords GetCaretCoords(this HitTestInfo hti)
		{
			// A trailing hit puts the caret on the C-D edge of the bounds and a leading hit on the
			// B-A edge, with the points passed in that order.
			if (hti.Pos.IsTrailing)
				return new C1CaretCoords(hti.Bounds.C.ToC1Point(), hti.Bounds.D.ToC1Point());
			return new C1CaretCoords(hti.Bounds.B.ToC1Point(), hti.Bounds.A.ToC1Point());
		}
	}

	internal struct MapPos
	{
		public int LineIndex;
		public int CharIndex;
		public bool IsTrailing;

		public int PosInLine
		{
			get
			{
				// Trailing means after the character: CharIndex 4 gives position 5 when trailing
				// and 4 when leading.
				if (!IsTrailing)
					return CharIndex;
				else
					return CharIndex + 1;
			}
		}
	}

	internal struct TextLineFragment : IEquatable<TextLineFragment>
	{
		public int LineIndex;
		public int StartIndex;
		public int Length;

		public bool Equals(TextLineFragment other)
		{
			return LineIndex == other.LineIndex &&
				StartIndex == other.StartIndex &&
				Length == other.Length;
		}

		public override int GetHashCode()
		{
			// Equal fragments always get equal hashes, because Equals compares the same three
			// fields.
			return LineIndex ^ StartIndex ^ Length;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is TextLineFragment))
				return false;
			return Equals((TextLineFragment)obj);
		}

		public static bool operator ==(TextLineFragment v1, TextLineFragment v2)
		{
			return v1.Equals(v2);
		}

		public static bool operator !=(TextLineFragment v1, TextLineFragment v2)
		{
			return !v1.Equals(v2);
		}
	}

	internal class TextMapFragment : List<TextLineFragment>
	{
		public TextMapFragment()
		{
		}

		public TextMapFragment(TextLineFragment tlf)
		{
			Add(tlf);
		}

		public static bool AreSame(TextMapFragment tlf1, TextMapFragment tlf2)
		{
			// Null counts as empty, so null and an empty list compare the same; order matters, and
			// elements are compared with ==.
			int c1 = tlf1 == null ? 0 : tlf1.Count;
			int c2 = tlf2 == null ? 0 : tlf2.Count;
			if (c1 != c2)
				return false;
			for (int i = 0; i < c1; i++)
			{
				if (tlf1[i] != tlf2[i])
					return false;
			}
			return true;
		}
	}
}
