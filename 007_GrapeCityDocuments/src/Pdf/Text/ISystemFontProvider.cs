/*
 * Supplies a system fallback font for a PDF font, given its family, weight, stretch, italic flag,
 * a uint-keyed text dictionary and its descriptor.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Text
{
	internal interface ISystemFontProvider
	{
		GrapeCity.Documents.Text.Font GetSystemFallbackFont(PdfDocument doc, string fontFamily, FontWeight fontWeight, FontStretch fontStretch, bool fontItalic, Dictionary<uint, string> fontText, FontDescriptor fontDescriptor);
	}
}
