/*
 * One text-map character: its rotated-frame width and the span of map text it covers, which ends
 * before NextIndex.
 */
using System;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.TextMap;

namespace GrapeCity.Documents.Pdf.Recognition.TextMap
{
	// Always horizontal
	internal class Char : ITextChar
	{
		public float WidthR;
		// text
		public int Index;
		public int Length;

		public int NextIndex => Index + Length;

		int ITextChar.Index => Index;

		int ITextChar.Length => Length;
	}
}
