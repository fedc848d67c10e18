/*
 * A line as a read-only list of ITextChar entries. It knows its paragraph and returns text and
 * quadrilateral coordinates, either for the whole line or for a start index and length.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.TextMap
{
	internal interface ITextLine : IReadOnlyList<ITextChar>, IEnumerable<ITextChar>, IEnumerable, IReadOnlyCollection<ITextChar>
	{
		ITextParagraph Paragraph { get; }

		string Text { get; }

		Quadrilateral GetCoords(int startIndex, int length);

		Quadrilateral GetCoords();

		string GetText(int startIndex, int length);
	}
}
