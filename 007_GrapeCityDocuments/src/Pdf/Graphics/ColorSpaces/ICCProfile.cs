/*
 * Loads an ICC-based colour stream: the Parser creates an ICCProfile and hands it the stream, and
 * the result of Read decides whether parsing succeeds. Read fails only when the dictionary has no
 * integer N. It resolves Alternate through the colour space parser, loads Range if it is present
 * and keeps the stream itself as Metadata.
 */
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.ColorSpaces
{
    // §8.6.5.5
    internal class ICCProfile : PdfIndirectSerializableObject
    {
        public int N;
        public ColorSpace Alternate;
        public float[] Range;
        public IPdfStreamProvider Metadata;

        internal bool Read(PdfStreamObject pso)
        {
            if (!pso.Value.TryGetInt("N", out N))
                return false;

            Alternate = ((IPdfDictHolder)pso.Value).GetObject<ColorSpace, ColorSpace, object>(pso.Doc, "Alternate", ColorSpace.Parser.Instance);

            // The result is not checked, so a dictionary without Range still reads successfully.
            pso.Value.TryGetFloatArray("Range", out Range, false);

            Metadata = pso;

            return true;
        }

        internal class Parser : PdfObjParser<ICCProfile, PdfStreamObject>
        {
            public static readonly Parser Instance = new Parser();

            override protected bool TryParse(PdfParser parser, PdfStreamObject value, out ICCProfile obj)
            {
                obj = new ICCProfile();
                return obj.Read(value);
            }
        }
    }
}
