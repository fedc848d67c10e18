/*
 * A shading pattern. Read takes the shading dictionary and an optional pattern matrix after the
 * common pattern entries. FillPath paints a path by handing both to the shading's renderer. The
 * color passed to FillPath is not used.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Graphics.Shadings;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Graphics.Shadings;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics.Patterns
{
    [DebuggerDisplay("ShadingPattern")]
    internal class ShadingPattern : PatternBase
    {
        public ShadingBase Shading;
        public Matrix3x2? Matrix;

        /// <summary>
        /// Adds Matrix and Shading to the base pattern keys; GetKnownProps returns the combined
        /// set.
        /// </summary>
        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(PatternBase.s_KnownProps)
        {
            "Matrix",
            "Shading",
        };

        internal override HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }

        /// <summary>
        /// Fails if the base read fails, or if the Shading entry is missing or does not parse.
        /// Matrix is optional.
        /// </summary>
        internal override bool Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso)
        {
            if (!base.Read(doc, pdh, pso))
                return false;

            Shading = pdh.GetObject<ShadingBase, ShadingBase, IPdfDictHolder>(doc, "Shading", ShadingBase.Parser.Instance);
            if (Shading == null)
                return false;

            Matrix = pdh.GetMatrix("Matrix");

            return true;
        }

        /// <summary>
        /// A pattern without a shading paints nothing.
        /// </summary>
        internal override void FillPath(ContentStreamRenderer csr, PathEx graphicsPath, ColorSpace.ColorBase c)
        {
            // ISO 32000 8.7.3.2:
            if (Shading != null)
                Shading.GetRenderer(csr.Doc).FillPath(csr, graphicsPath, Matrix);
        }

        internal override PatternType PatternType => PatternType.Shading;
    }
}
