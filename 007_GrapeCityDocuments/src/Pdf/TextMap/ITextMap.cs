/*
 * A read-only list of text lines that also groups them into paragraphs. It offers hit testing,
 * word lookup, text search through a callback, and extraction of fragments with their text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.TextMap
{
	internal interface ITextMap : IReadOnlyList<ITextLine>, IEnumerable<ITextLine>, IEnumerable, IReadOnlyCollection<ITextLine>
	{
		IReadOnlyList<ITextParagraph> Paragraphs { get; }

		Quadrilateral GetCoords(TextLineFragment tlf);

		string GetText(TextLineFragment br);

		string GetText();

		HitTestInfo HitTest(float x, float y);

		void GetWord(MapPos pos, out int start, out int length, out Quadrilateral bounds);

		void FindText(FindTextParams tp, FindTextCallback callback);

		/// <summary>
		/// Fragment getters return both the range and its text through out parameters: between two
		/// positions, up to a position, from a position, or with no position given.
		/// </summary>
		void GetFragment(MapPos startPos, MapPos endPos, out TextMapFragment range, out string text);

		void GetFragmentToPos(MapPos pos, out TextMapFragment range, out string text);

		void GetFragmentFromPos(MapPos pos, out TextMapFragment range, out string text);

		void GetFragment(out TextMapFragment range, out string text);
	}
}
