/*
 * Base for special colour spaces, each of which loads itself from a PDF array through Read.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    internal abstract class SpecialColorSpace : ColorSpace
    {
        internal abstract bool Read(PdfDocument doc, IPdfArrayHolder pah);
    }
}
