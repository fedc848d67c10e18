/*
 * A single Doc getter returning a PdfDocument, hidden from editor completion by EditorBrowsable
 * Never.
 */
using System.ComponentModel;
using GrapeCity.Documents.Pdf;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal interface IFieldCollectionOwner
	{
		PdfDocument Doc { get; }
	}
}
