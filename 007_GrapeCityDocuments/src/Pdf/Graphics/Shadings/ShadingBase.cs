/*
 * Base of all PDF shading types: it holds the BBox, ColorSpace and Background entries and keeps
 * any other dictionary keys aside. Its nested parser reads ShadingType, creates the matching
 * subclass and calls Read, which each shown subclass extends by calling its base first. Rendering
 * goes through GetRenderer, which creates a renderer once via the virtual CreateRenderer and
 * caches it. The default renderer paints nothing.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Graphics.Shadings
{
    internal abstract class ShadingBase : PdfIndirectSerializableObject
    {
        public RectangleF? BBox;
        public ColorSpace ColorSpace;
        /// <summary>
        /// Raw color components for the area outside the shading, decoded later through ColorSpace;
        /// null when the entry is absent.
        /// </summary>
        public object[] Background;

        internal static readonly HashSet<string> s_KnownProps = new HashSet<string>()
        {
            "ShadingType",
            "BBox",
            "ColorSpace",
            "Background"
        };

        PdfDict _unknownProps;

        internal class Parser : PdfObjParser<ShadingBase, IPdfDictHolder>
        {
            internal static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out ShadingBase obj)
            {
                obj = null;
                // This is non-null only when the shading is a stream, which the mesh types keep
                // through StreamShadingBase.
                PdfStreamObject pso = value as PdfStreamObject;
                if (!value.TryGetInt("ShadingType", out int t))
                {
                    return false;
                }
                // Any ShadingType value outside the seven handled cases fails parsing without
                // creating an object.
                switch ((ShadingType)t)
                {
                    case ShadingType.FunctionBased:
                        obj = new Type1Shading();
                        break;
                    case ShadingType.AxialShading:
                        obj = new AxialShading();
                        break;
                    case ShadingType.RadialShading:
                        obj = new RadialShading();
                        break;
                    case ShadingType.FreeFormGouraudShadedTriangleMesh:
                        obj = new Type4Shading();
                        break;
                    case ShadingType.LatticeFormGouraudShadedTriangleMesh:
                        obj = new Type5Shading();
                        break;
                    case ShadingType.CoonsPatchMesh:
                        obj = new Type6Shading();
                        break;
                    case ShadingType.TensorProductPatchMesh:
                        obj = new Type7Shading();
                        break;
                    default:
                        return false;
                }
                if (!obj.Read(parser.Doc, value, pso))
                {
                    obj = null;
                    return false;
                }
                return true;
            }
        }

        public abstract ShadingType Type { get; }

        virtual internal HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        virtual internal bool Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso)
        {
            BBox = pdh.GetRect("BBox");
            // A shading without a parsable ColorSpace is rejected, and subclass Read methods stop
            // there because they check the base result first.
            ColorSpace = pdh.GetObject<ColorSpace, ColorSpace, object>(doc, "ColorSpace", ColorSpace.Parser.Instance);
            if (ColorSpace == null)
            {
                return false;
            }
            // Background is optional, so the result of this call is not checked.
            pdh.TryGetRealValueArray("Background", out Background, true);

            pdh.CopyToExcluding(ref _unknownProps, GetKnownProps());
            return true;
        }

        public class Renderer
        {
            virtual public void FillPath(ContentStreamRenderer csr, PathEx path, Matrix3x2? matrix)
            {
                return;
            }
        }

        /// <summary>
        /// Logs the shading as not implemented and returns a renderer whose FillPath does nothing;
        /// subclasses that can render override this method.
        /// </summary>
        virtual internal Renderer CreateRenderer(PdfDocument doc)
        {
            PdfDocument.ParserLog?.AddItem(new LogEntryObjectNotImplemented(this));
            return new Renderer();
        }

        public virtual RectangleF GetBounds()
        {
            return RectangleF.Empty;
        }

        Renderer _renderer;

        /// <summary>
        /// The renderer is created lazily once per shading object and then reused, so any state a
        /// renderer keeps between fills belongs to that shading.
        /// </summary>
        public Renderer GetRenderer(PdfDocument doc)
        {
            if (_renderer == null)
            {
                _renderer = CreateRenderer(doc);
            }
            return _renderer;
        }
    }
}
