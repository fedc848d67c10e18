/*
 * PDF/A conformance levels, with None at 0 followed by parts 1 to 3 and their levels.
 */
namespace GrapeCity.Documents.Pdf
{
	internal enum PdfAConformanceLevel
	{
		None,
		PdfA1a,
		PdfA1b,
		PdfA2a,
		PdfA2b,
		PdfA2u,
		PdfA3a,
		PdfA3b,
		PdfA3u
	}
}
