/*
 * Exposes a PdfDocument through a Doc getter, hidden from editor completion.
 */
using GrapeCity.Documents.Pdf.ImageDecoder;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal interface IDocProvider
  {
    PdfDocument Doc { get; }
  }
}
