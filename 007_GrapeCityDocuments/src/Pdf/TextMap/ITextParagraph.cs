/*
 * A paragraph as a read-only list of its lines, able to return its whole text and coordinates.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.TextMap
{
	internal interface ITextParagraph : IReadOnlyList<ITextLine>, IEnumerable<ITextLine>, IEnumerable, IReadOnlyCollection<ITextLine>
	{
		string GetText();

		Quadrilateral GetCoords();
	}
}
