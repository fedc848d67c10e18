/*
 * Represents a PDF form XObject: a content stream with its own bounding box, matrix, resources,
 * structure parent keys, associated files and transparency group. Read fills these fields from a
 * parsed stream dictionary, either directly or through the nested Parser. Draw replays the content
 * into a C1Graphics using one transform that maps the BBox onto a target rectangle and then
 * through the page matrix. Draw falls back to the page's resources when the form has none, while
 * GetUsedFonts looks only at the form's own resources.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using C1.Win.Document.Util;

namespace GrapeCity.Documents.Pdf.Graphics
{
    /// <summary>
    /// 表单XForm类
    /// </summary>
    internal class FormXObject : ContentStream, IXObject, IPdfIndirectSerializableObject, IContentItem
    {
        private PdfDocument _doc;
        private RectangleF _bounds;
        private Matrix3x2 _matrix = Matrix3x2.Identity;
        private ResourceDictionary _resourceDictionary;
        private int? _structParent;
        private int? _structParents;
        private AssociatedFiles _associatedFiles;
        private GroupAttributesDict _group;

        /// <summary>
        /// Keys this type reads itself, added to those of ContentStream. The base class gets the
        /// set through GetKnownProps, so any key handled in Read belongs here too.
        /// </summary>
        private static readonly HashSet<string> s_KnownProps = new HashSet<string>(ContentStream.s_KnownProps)
        {
            "BBox", "Matrix", "Resources", "StructParent", "StructParents", "AF", "Type", "Subtype", "FormType", "Group"
        };

        private protected override HashSet<string> GetKnownProps() => s_KnownProps;

        /// <summary>
        /// Only the document is set here. Bounds, matrix and the rest keep their defaults (empty
        /// rectangle, identity matrix, nulls) until Read runs or the properties are assigned.
        /// </summary>
        internal FormXObject(PdfDocument doc)
        {
            _doc = doc;
        }

        /// <summary>
        /// Shared parser that turns a stream object into a FormXObject. TryParse never rejects
        /// input, so any error comes from Read and its helpers.
        /// </summary>
        internal class Parser : PdfObjParser<FormXObject, PdfStreamObject>
        {
            public static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, PdfStreamObject value, out FormXObject obj)
            {
                obj = new FormXObject(parser.Doc);
                obj.Read(value);
                return true;
            }
        }

        /// <summary>
        /// Base fields are read first through base.Read. Absent keys give defaults: BBox becomes
        /// RectangleF.Empty, Matrix the identity, and StructParent and StructParents null. AF goes
        /// to AssociatedFiles.Read with a callback that stores the result in _associatedFiles.
        /// </summary>
        internal override void Read(PdfStreamObject pso)
        {
            base.Read(pso);

            _bounds =  pso.Value.GetRect( "BBox", RectangleF.Empty);
            _matrix = pso.Value.GetMatrix( "Matrix", Matrix3x2.Identity);
            _resourceDictionary = pso.Value.GetObject<ResourceDictionary, ResourceDictionary, IPdfDictHolder>(pso.Doc, "Resources", ResourceDictionary.Parser.Instance);
            _structParent = pso.GetInt("StructParent", null);
            _structParents = pso.GetInt("StructParents", null);
            AssociatedFiles.Read(pso.Doc, af_ => _associatedFiles = af_, pso);
            _group = pso.Value.GetObject<GroupAttributesDict, GroupAttributesDict, IPdfDictHolder>(pso.Doc, "Group", GroupAttributesDict.Parser.Instance);
        }

        /// <summary>
        /// bounds is the target rectangle and pageMatrix maps it onto the page.
        /// pageResourceDictionary is used only when the form has no Resources of its own.
        /// </summary>
        internal void Draw(C1Graphics graphics, RectangleF bounds, Matrix3x2 pageMatrix, ResourceDictionary pageResourceDictionary, RenderingCache renderingCache, bool ignoreErrors)
        {
            using (Stream content = GetStream())
            {
                var rd = _resourceDictionary ?? pageResourceDictionary;

                var parser = new ContentStreamReader(_doc, content, true, rd);

                // Scales the BBox size to the target size and moves it to the target origin. A
                // BBox 100 by 50 drawn into a 200 by 100 rectangle at (30, 40) gives scale (2, 2)
                // and offset (30, 40).
                var matrix = new Matrix3x2(
                    bounds.Width / _bounds.Width, 0, 0, bounds.Height / _bounds.Height,
                    bounds.X, bounds.Y);

                // On raster output, pens are thinned by half the larger inverse scale. With scales
                // 2 and 4, shrinkx is 0.5 and shrinky 0.25, so penWidthShrink is 0.25. Vector
                // output keeps it at 0.
                float penWidthShrink = 0;
                if (!graphics.IsVectorGraphics)
                {
                    float shrinkx = 1 / (bounds.Width / _bounds.Width);
                    float shrinky = 1 / (bounds.Height / _bounds.Height);
                    penWidthShrink = (float)Math.Max(shrinkx, shrinky) / 2;
                }

                var matrix2 = Matrix;
                // Without a Matrix of its own, the form's BBox origin is moved to zero, so a BBox
                // at (10, 20) lands at the target's corner. With a custom Matrix, any offset is
                // left to that matrix.
                if (matrix2 == Matrix3x2.Identity)
                {
                    if (_bounds.X != 0 || _bounds.Y != 0)
                    {
                        matrix2.M31 = -_bounds.X;
                        matrix2.M32 = -_bounds.Y;
                    }
                }

                // Numerics matrices apply left to right. A point goes through the form matrix
                // first, then the BBox-to-target mapping, then the page matrix.
                matrix = Matrix3x2.Multiply(matrix2, matrix);
                matrix = Matrix3x2.Multiply(matrix, pageMatrix);

                var renderer = new ContentStreamRenderer(parser, matrix, rd, graphics, renderingCache, penWidthShrink, ignoreErrors);
                // The combined transform is set only while the BBox clip is pushed, so the clip is
                // taken in form space. The old transform is restored before rendering because the
                // renderer is given the full matrix directly.
                var mtOld = graphics.GetTransform();
                graphics.SetTransform(Matrix3x2.Multiply(matrix, mtOld));
                using (graphics.PushClip(_bounds))
                {
                    graphics.SetTransform(mtOld);
                    renderer.Do();
                }
            }
        }

        internal ResourceDictionary ResourceDictionary
        {
            get { return _resourceDictionary; }
            set { _resourceDictionary = value; }
        }

        internal int? StructParent
        {
            get { return _structParent; }
            set { _structParent = value; }
        }

        internal int? StructParents
        {
            get { return _structParents; }
            set { _structParents = value; }
        }

        internal GroupAttributesDict Group
        {
            get { return _group; }
            set
            {
                if (_group == value)
                    return;

                _group = value;
            }
        }

        /// <summary>
        /// Scans the content stream for fonts against the form's own resources only, without the
        /// page fallback that Draw uses.
        /// </summary>
        public ICollection<Text.Font> GetUsedFonts()
        {
            using (var stream = GetStream())
                return Util.FontListBuilder.GetUsedFonts(Doc, stream, _resourceDictionary);
        }

        /// <summary>
        /// Associated files
        /// </summary>
        public AssociatedFiles AssociatedFiles
        {
            // Created on first access so callers always get a collection, unless Read has already
            // stored one through its callback.
            get
            {
                if (_associatedFiles == null)
                    _associatedFiles = new AssociatedFiles();
                return _associatedFiles;
            }
        }

        /// <summary>
        /// 所属文档
        /// </summary>
        public PdfDocument Doc
        {
            get { return _doc; }
        }

        /// <summary>
        /// 边界
        /// </summary>
        public RectangleF Bounds
        {
            get { return _bounds; }
            set
            {
                if (_bounds == value)
                    return;

                _bounds = value;
            }
        }

        public Matrix3x2 Matrix
        {
            get { return _matrix; }
            set
            {
                if (_matrix == value)
                    return;

                _matrix = value;
            }
        }

        int? IContentItem.StructParent { get => StructParent; set => StructParent = value; }
        int? IContentItem.StructParents { get => StructParents; set => StructParents = value; }

        private static readonly GraphicsState s_UndeterminedGraphicsState =
            new GraphicsState
            {
                Matrix = GraphicsState.c_DefMatrix,
                AutomaticStrokeAdjustment = false,
                TextKnockout = true,
                ApplyOverprint = false,
                ApplyNonStrokeOverprint = false,
                TextMatrix = GraphicsState.c_DefTextMatrix,
                TextLineMatrix = GraphicsState.c_DefTextLineMatrix,
                LineWidth = float.MaxValue,
                LineCapStyle = (LineCapStyle)(-1),
                LineJoinStyle = (LineJoinStyle)(-1),
                MiterLimit = float.MaxValue,
                LineDashPattern = null,
                LineDashPhase = float.MaxValue,
                BlendMode = (BlendMode)(-1),
                StrokeAlpha = float.MaxValue,
                NonstrokeAlpha = float.MaxValue,
                StrokeColor = null,
                NonstrokeColor = null,
                RenderingIntent = (RenderingIntent)(-1),
                FlatnessTolerance = float.MaxValue,
                SmoothnessTolerance = float.MaxValue,
                OverprintMode = int.MaxValue,
                BlackGenerationFunction = null,
                UndercolorRemovalFunction = null,
                TransferFunction = null,
                Font = null,
                FontName = null,
                FontSize = 0,
                TextCharacterSpacing = float.MaxValue,
                TextWordSpacing = float.MaxValue,
                TextHorizontalScaling = float.MaxValue,
                TextLeading = float.MaxValue,
                TextRenderingMode = (TextRenderingMode)(-1),
                TextRise = float.MaxValue
            };
    }
}
