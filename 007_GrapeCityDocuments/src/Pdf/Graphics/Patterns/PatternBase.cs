/*
 * Turns a PDF pattern dictionary or stream into a tiling pattern or a shading pattern object. The
 * nested parser reads PatternType, creates the matching subclass and then calls its virtual Read.
 * The base Read keeps every entry not listed by GetKnownProps in a private dictionary. FillPath is
 * an empty hook that a subclass overrides to paint a path with its pattern.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics.Shadings;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Graphics.Patterns
{
    internal abstract class PatternBase : PdfIndirectSerializableObject
    {
        /// <summary>
        /// These are the keys this level consumes, so CopyToExcluding in Read does not store them
        /// among the unknown entries.
        /// </summary>
        internal static readonly HashSet<string> s_KnownProps = new HashSet<string>
        {
            "Type",
            "PatternType"
        };

        PdfDict _unknownProps;

        internal class Parser : PdfObjParser<PatternBase, IPdfDictHolder>
        {
            public static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out PatternBase obj)
            {
                obj = null;
                // This is null when the value is a plain dictionary rather than a stream, and it
                // is passed to Read unchanged.
                PdfStreamObject pso = value as PdfStreamObject;
                // Without an integer PatternType entry, no object is built and parsing fails.
                if (!value.TryGetInt("PatternType", out int t))
                {
                    return false;
                }

                switch ((PatternType)t)
                {
                    case PatternType.Tiling:
                        obj = new TilingPattern();
                        break;
                    case PatternType.Shading:
                        obj = new ShadingPattern();
                        break;
                    default:
                        return false;
                }
                // A failed Read clears obj, so the caller gets null rather than a partly filled
                // pattern.
                if (!obj.Read(parser.Doc, value, pso))
                {
                    obj = null;
                    return false;
                }
                return true;
            }
        }

        internal abstract PatternType PatternType { get; }

        virtual internal HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        virtual internal bool Read(PdfDocument doc, IPdfDictHolder pd, PdfStreamObject pso)
        {
            // GetKnownProps is virtual, so the excluded key set comes from the most derived type
            // even though this code runs in the base.
            pd.CopyToExcluding(ref _unknownProps, GetKnownProps());
            return true;
        }

        internal virtual void FillPath(ContentStreamRenderer csr, PathEx path, ColorSpace.ColorBase c)
        {
        }
    }
}
