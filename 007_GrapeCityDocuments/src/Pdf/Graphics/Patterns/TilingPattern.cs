/*
 * A tiling pattern, whose cell is a content stream. Read requires the pattern to be a stream. It
 * takes the paint type, tiling type, cell box, step sizes, resources and optional matrix, and
 * keeps the stream for rendering. FillPath hands the path, the pattern and the current color to
 * the content stream renderer.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Graphics.Patterns
{
    /// <summary>
    /// The values match the numbers used by the TilingType entry, 1 to 3.
    /// </summary>
    internal enum TilingType
    {
        ConstantSpacing = 1,
        NoDistortion = 2,
        ConstantSpacingFasterTiling = 3,
    }

    [DebuggerDisplay("TilingPattern")]
    internal class TilingPattern : PatternBase
    {
        public bool Colored;
        public TilingType TilingType;
        public RectangleF BBox;
        public float XStep, YStep;
        public Matrix3x2? Matrix;
        public ResourceDictionary ResourceDictionary;
        /// <summary>
        /// The pattern's own stream, kept so its content can be rendered later.
        /// </summary>
        public IPdfStreamProvider ContentStream;

        /// <summary>
        /// Besides the tiling keys, lists the stream keys Length, Filter and DecodeParms, since a
        /// tiling pattern is itself a stream.
        /// </summary>
        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(PatternBase.s_KnownProps)
        {
            "PaintType",
            "TilingType",
            "BBox",
            "XStep",
            "YStep",
            "Resources",

            "Matrix",

            "Length",
            "Filter",
            "DecodeParms",
        };

        internal override HashSet<string> GetKnownProps()
        {
            return s_KnownProps;
        }


        /// <summary>
        /// Every entry except Matrix is required. A missing entry, or a pattern that is not a
        /// stream (pso null), returns false, and fields already assigned keep their values.
        /// </summary>
        internal override bool Read(PdfDocument doc, IPdfDictHolder pdh, PdfStreamObject pso)
        {
            if (!base.Read(doc, pdh, pso))
                return false;

            if (pso == null)
                return false;

            if (!pdh.TryGetInt("PaintType", out int paintType))
                return false;

            // PaintType 1 means colored; every other value, not just 2, is treated as uncolored.
            Colored = paintType == 1;

            if (!pdh.TryGetInt("TilingType", out int tilingType))
                return false;

            // The cast has no range check, so a number outside 1 to 3 becomes an unnamed
            // TilingType value.
            TilingType = (TilingType)tilingType;

            if (!pdh.TryGetRect("BBox", out BBox))
                return false;

            if (!pdh.TryGetFloat("XStep", out XStep))
                return false;

            if (!pdh.TryGetFloat("YStep", out YStep))
                return false;

            // Resources are read from the stream's own dictionary rather than through pdh.
            ResourceDictionary = ((IPdfDictHolder)pso.Value).GetObject<ResourceDictionary, ResourceDictionary, IPdfDictHolder>(doc, "Resources", ResourceDictionary.Parser.Instance);
            if (ResourceDictionary == null)
                return false;

            Matrix = pdh.GetMatrix("Matrix");

            ContentStream = pso;

            return true;
        }


        /// <summary>
        /// Unlike the shading pattern, this one passes the current color c through to the renderer.
        /// </summary>
        internal override void FillPath(ContentStreamRenderer csr, PathEx path, ColorSpaces.ColorSpace.ColorBase c)
        {
            // ISO 32000 8.7.2:
            csr.FillTilingPattern(path, this, c);
        }

        internal override PatternType PatternType => PatternType.Tiling;
    }
}
