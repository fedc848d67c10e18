/*
 * Base for mesh shadings whose data is a stream: after the base dictionary is read, it keeps a
 * reference to the stream object.
 */
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics.Shadings
{
    internal abstract class StreamShadingBase : ShadingBase
    {
        IPdfStreamProvider _data;

        internal override bool Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso)
        {
            if (!base.Read(doc, pdh, pso))
            {
                return false;
            }

            _data = pso;
            return true;
        }
    }
}
