/*
 * Supplies content either as an IPdfStream wrapper or as a plain Stream.
 */
using GrapeCity.Documents.Pdf.Spec;
using System.IO;

namespace GrapeCity.Documents.Pdf
{
  internal interface IPdfStreamProvider
	{
		IPdfStream GetPdfStream();
		Stream GetStream();
	}
}
