/*
 * Draws a PDF page's parsed content stream onto a graphics object, by overriding the parser's
 * hooks for paths, text, clipping, shadings and images. Each hook builds the drawing transform by
 * combining the current graphics-state matrix with the transform the graphics object held
 * beforehand, draws, then puts the earlier transform back. Clip regions go on a private stack that
 * Do empties at the end, even after a failure. Type 3 glyphs and tiling-pattern tiles run their
 * own content streams through this same renderer by swapping in a temporary reader and resource
 * dictionary, then restoring them.
 */
using C1.Win.Document;
using C1.Win.Document.Util;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Graphics;
using static GrapeCity.Documents.Pdf.Graphics.ColorSpaces.ColorSpace;
using GrapeCity.Documents.Pdf.Graphics.Patterns;
using GrapeCity.Documents.Pdf.Graphics.Shadings;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.IO;
using System.Numerics;
using Color = System.Drawing.Color;
using PatternColor = GrapeCity.Documents.Pdf.Graphics.ColorSpaces.Pattern.Color;
using UncoloredPatternColor = GrapeCity.Documents.Pdf.Graphics.ColorSpaces.UncoloredPattern.Color;

using FigureEnd = GrapeCity.Documents.Drawing.FigureEnd;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

namespace GrapeCity.Documents.Pdf.Renderer
{
    internal class ContentStreamRenderer : ContentStreamProcessor
    {
        /// <summary>
        /// Equals to 2 points according to specification.
        /// </summary>
        public const float c_MinLineWidthKoef = 2.0f;

        /// <summary>
        /// Target of every drawing call; its transform is changed only briefly and restored after
        /// each operation.
        /// </summary>
        public readonly C1Graphics Graphics;
        /// <summary>
        /// May be null; ProcessImage then decodes every image itself instead of asking the cache.
        /// </summary>
        public readonly RenderingCache RenderingCache;
        /// <summary>
        /// Passed to CreateStrokePen when solid-colored paths are stroked.
        /// </summary>
        public readonly float MinLineWidth;
        /// <summary>
        /// When true, Do discards any exception thrown while the stream is processed.
        /// </summary>
        public readonly bool IgnoreErrors;

        /// <summary>
        /// Used as a stack: pushes append and PopClipPath removes the last entry, so clips come off
        /// in the reverse order they went on.
        /// </summary>
        List<ClipItem> _currentClipping = new List<ClipItem>();

        /// <summary>
        /// Owns the clip region and, when there is one, the path it was made from, and records the
        /// clip's bounds after transformation for GetClipBounds.
        /// </summary>
        private class ClipItem : IDisposable
        {
            public IClipRegion Region;
            public PathEx Path;
            public RectangleF Bounds;

            public ClipItem(IClipRegion region, PathEx path, RectangleF bounds)
            {
                Region = region;
                Path = path;
                Bounds = bounds;
            }

            /// <summary>
            /// Each field is set to null after disposal, so a second call does nothing.
            /// </summary>
            public void Dispose()
            {
                if (Region != null)
                {
                    Region.Dispose();
                    Region = null;
                }
                if (Path != null)
                {
                    Path.Dispose();
                    Path = null;
                }
            }
        }

        public ContentStreamRenderer(
            IContentStreamEnumerator enumerator,
            Matrix3x2 userToDeviceMatrix,
            ResourceDictionary resourceDictionary,
            C1Graphics graphics,
            RenderingCache renderingCache,
            float minLineWidth,
            bool ignoreErrors)
            : base(enumerator, userToDeviceMatrix, resourceDictionary)
        {
            this.Graphics = graphics;
            this.RenderingCache = renderingCache;
            this.MinLineWidth = minLineWidth;
            this.IgnoreErrors = ignoreErrors;
        }

        /// <summary>
        /// Converts a parsed path into a graphics path with the same subpaths; the caller owns the
        /// result and must dispose it.
        /// </summary>
        PathEx CreateGraphicsPath(C1Graphics graphics, Path path, FillRule fillRule)
        {
            var r = graphics.CreatePath();
            // Even-odd maps to alternate filling; every other rule becomes winding.
            r.SetFillMode(fillRule == FillRule.EvenOdd ? FillMode.Alternate : FillMode.Winding);
            foreach (var subPath in path.SubPaths)
            {
                r.BeginFigure(new PointF(subPath.X, subPath.Y));
                foreach (var segment in subPath.Segments)
                {
                    // Segments that are neither line nor Bezier segments add nothing to the
                    // figure.
                    LineSegment lineSegment = segment as LineSegment;
                    if (lineSegment != null)
                        r.AddLine(new PointF(lineSegment.X, lineSegment.Y));
                    else
                    {
                        BezierSegment bezierSegment = segment as BezierSegment;
                        if (bezierSegment != null)
                            r.AddBezier(
                                new PointF(bezierSegment.X1, bezierSegment.Y1),
                                new PointF(bezierSegment.X2, bezierSegment.Y2),
                                new PointF(bezierSegment.X3, bezierSegment.Y3));
                    }
                }

                // Each subpath becomes its own figure, closed only when the subpath was closed.
                r.EndFigure(subPath.Closed ? FigureEnd.Closed : FigureEnd.Open);
            }

            r.Close();
            return r;
        }

        protected override void ShowText(PdfString str)
        {
            // A font resource that was not found leaves Font null; its text is skipped.
            m_CurrentGraphicsState.Font?.Draw(this, str);
        }

        /// <summary>
        /// The case when color space is a pattern.
        /// </summary>
        protected virtual void FillPathComplex(PathEx graphicsPath, ColorBase c)
        {
            // Colored patterns draw with their own colors, so no color is passed; uncolored
            // patterns get the underlying color carried in the pattern color. An unknown pattern
            // name, a missing resource dictionary or any other color type draws nothing.
            PatternBase pattern;
            PatternColor coloredPattern = c as PatternColor;
            if (coloredPattern != null)
            {
                pattern = m_ResourceDictionary?.GetPattern(coloredPattern.PatternName);
                if (pattern == null)
                    return;
                pattern.FillPath(this, graphicsPath, c: null);
            }
            else
            {
                var uncoloredPattern = c as UncoloredPatternColor;
                if (uncoloredPattern == null)
                    return;
                pattern = m_ResourceDictionary?.GetPattern(uncoloredPattern.PatternName);
                if (pattern == null)
                    return;
                pattern.FillPath(this, graphicsPath, uncoloredPattern.Underlying);
            }
        }

        /// <summary>
        /// The case when color space is a pattern.
        /// </summary>
        protected virtual void DrawPathComplex(PathEx graphicsPath, ColorBase c)
        {
        }

        /// <summary>
        /// Draws current path onto device context.
        /// </summary>
        /// <param name="stroke">If stroke is required.</param>
        /// <param name="fillRule">If filling is required.</param>
        protected override void DrawPath(bool stroke, FillRule? fillRule)
        {
            bool needsRestoaring = false;
            Matrix3x2 savedTransform = Graphics.GetTransform();

            // With no fill rule the path is only stroked, and Nonzero is used just to build it.
            using (var graphicsPath = CreateGraphicsPath(Graphics, m_CurrentPath, fillRule.HasValue ? fillRule.Value : FillRule.Nonzero))
            {
                if (fillRule.HasValue)
                {
                    Color c;
                    if (m_CurrentGraphicsState.TryGetNonstrokeColor(out c))
                    {
                        // The state matrix is applied first and then the earlier device transform,
                        // so path coordinates are mapped from user space.
                        Graphics.SetTransform(Matrix3x2.Multiply(m_CurrentGraphicsState.Matrix, savedTransform));
                        needsRestoaring = true;
                        Graphics.FillPath(graphicsPath, c);
                    }
                    else
                        FillPathComplex(graphicsPath, m_CurrentGraphicsState.NonstrokeColor);
                }
                if (stroke)
                {
                    Color c;
                    if (m_CurrentGraphicsState.TryGetStrokeColor(out c))
                    {
                        // A solid fill has already set this transform; setting it only when it was
                        // not set keeps the matrix from being applied twice.
                        if (!needsRestoaring)
                            Graphics.SetTransform(Matrix3x2.Multiply(m_CurrentGraphicsState.Matrix, savedTransform));
                        Graphics.DrawPath(graphicsPath, CreateStrokePen(c, MinLineWidth));
                    }
                    else
                    {
                        // Pattern handlers such as FillTilingPattern combine the state matrix with
                        // the graphics transform themselves, so the plain transform must be back
                        // in place before they run.
                        if (needsRestoaring) Graphics.SetTransform(savedTransform);
                        DrawPathComplex(graphicsPath, m_CurrentGraphicsState.StrokeColor);
                    }
                }
            }

            // Restores the transform in every case, including when only a pattern fill ran.
            Graphics.SetTransform(savedTransform);
        }

        /// <summary>
        /// The clip is built under the combined transform, and its bounds are stored in that same
        /// space so GetClipBounds can intersect them with the bounds of the other clips.
        /// </summary>
        protected override void PushClipPath(Path path, FillRule fillRule)
        {
            Matrix3x2 savedTransform = Graphics.GetTransform();
            var transform = Matrix3x2.Multiply(CurrentGraphicsState.Matrix, savedTransform);
            Graphics.SetTransform(transform);

            var graphicsPath = CreateGraphicsPath(Graphics, path, fillRule);
            var r = Graphics.CreateClipRegion(graphicsPath);
            _currentClipping.Add(new ClipItem(r, graphicsPath, graphicsPath.GetBounds(transform)));
            Graphics.PushClip(r);
            Graphics.SetTransform(savedTransform);
        }

        /// <summary>
        /// Used for text clip modes. The path is drawn under the graphics object's current
        /// transform and is owned by the new clip item from then on, so the caller must not dispose
        /// it.
        /// </summary>
        protected void PushGlyphPathClip(PathEx path)
        {
            var r = Graphics.CreateClipRegion(path);
            _currentClipping.Add(new ClipItem(r, path, path.GetBounds(Graphics.GetTransform())));
            Graphics.PushClip(r);
            // Unlike the other clip pushes, this one also counts the clip in the current graphics
            // state.
            m_CurrentGraphicsState.ClipPathCount++;
        }

        /// <summary>
        /// Adds a rectangle clip given in current user space; its stored bounds are the box around
        /// the transformed rectangle, so a rotated rectangle records a larger, axis-aligned area.
        /// </summary>
        protected void PushClipRect(RectangleF bounds)
        {
            Matrix3x2 savedTransform = Graphics.GetTransform();
            var transform = Matrix3x2.Multiply(CurrentGraphicsState.Matrix, savedTransform);
            Graphics.SetTransform(transform);
            var r = Graphics.CreateClipRegion(bounds);
            // A rectangle clip has no path for ClipItem to dispose.
            _currentClipping.Add(new ClipItem(r, null, transform.Transform(bounds).ToRect()));
            Graphics.PushClip(r);
            Graphics.SetTransform(savedTransform);
        }

        /// <summary>
        /// Requires at least one pushed clip; with an empty stack the index becomes -1 and the
        /// lookup throws.
        /// </summary>
        protected override void PopClipPath()
        {
            var item = _currentClipping[_currentClipping.Count - 1];
            _currentClipping.RemoveAt(_currentClipping.Count - 1);
            // The region is removed from the graphics object before it is disposed.
            Graphics.PopClip(item.Region);
            item.Dispose();
        }

        /// <summary>
        /// A shading that could not be resolved is skipped. Otherwise its renderer is called with
        /// no path and no color.
        /// </summary>
        protected override void ProcessShading(string shadingResourceName, ShadingBase shading)
        {
            if (shading == null)
                return;
            shading.GetRenderer(Doc).FillPath(this, null, null);
        }

        /// <summary>
        /// Gets a bitmap, from the cache when there is one and the image has a key, or by decoding
        /// it, and then draws it.
        /// </summary>
        protected override void ProcessImage(string imageResourceName, IPdfImageEx pdfImage)
        {
            // decoding step: GcBitmap from IPdfImageEx
            GcBitmap image = null;
            bool disposeImage;
            {
                object imageCacheKey = pdfImage.GetCacheKey();
                // A cached bitmap belongs to the cache, so it must not be disposed here; a decoded
                // one is disposed only if DecodeImage says so.
                if (RenderingCache != null && imageCacheKey != null)
                {
                    image = RenderingCache.GetImage(this, pdfImage, imageCacheKey);
                    disposeImage = false;
                }
                else
                    image = DecodeImage(pdfImage, out disposeImage);
            }

            // render bitmap onto graphics
            if (image != null)
            {
                var savedTransform = Graphics.GetTransform();
                var transform = Matrix3x2.Multiply(CurrentGraphicsState.Matrix, savedTransform);
                // c_ImageMatrix is applied before the current matrix, so the unit square below
                // lands where the content stream placed the image.
                transform = Matrix3x2.Multiply(c_ImageMatrix, transform);
                Graphics.SetTransform(transform);
                // The bitmap is stretched over the unit square and drawn with the current
                // non-stroke alpha.
                Graphics.DrawImage(image, new RectangleF(0, 0, 1, 1), null, ImageAlign.StretchImage, m_CurrentGraphicsState.NonstrokeAlpha);
                // A null image from a failed decode skips this whole block, so nothing is drawn
                // and nothing needs disposing.
                if (disposeImage) image.Dispose();
                Graphics.SetTransform(savedTransform);
            }
        }

        /// <summary>
        /// The finally block pops any clips still on the stack, whether the stream left its saves
        /// unbalanced or processing threw, so the graphics object never keeps stale clip regions.
        /// </summary>
        public override void Do()
        {
            try
            {
                base.Do();
            }
            catch (Exception)
            {
                if (!IgnoreErrors)
                    throw;
            }
            finally
            {
                // clean clipping for errorneous notation
                while (_currentClipping.Count > 0)
                    PopClipPath();
            }
        }

        /// <summary>
        /// The non-stroke color is passed to the image as its foreground color; when that color is
        /// not a plain color, such as a pattern, black is used instead. Any failure is logged, if a
        /// parser log exists, and yields null with no disposal needed.
        /// </summary>
        public GcBitmap DecodeImage(IPdfImageEx pdfImage, out bool disposeAfterUsage)
        {
            try
            {
                Color c;
                if (!m_CurrentGraphicsState.TryGetNonstrokeColor(out c))
                    c = Color.Black;

                return pdfImage.GetRenderImage(c, Color.Transparent, out disposeAfterUsage);
            }
            catch (Exception e)
            {
                PdfDocument.ParserLog?.AddItem(new LogEntryException(e));
                disposeAfterUsage = false;
                return null;
            }
        }

        /// <summary>
        /// Fills, strokes or clips one glyph outline according to the text rendering mode. The
        /// three switches are independent, so a combined mode such as fill-stroke-clip runs all
        /// three steps in order.
        /// </summary>
        public void DrawGlyphPath(PathEx path, out bool disposePath)
        {
            // Glyph outlines need the text rendering matrix rather than the plain state matrix,
            // and their vertical axis must be flipped.
            switch (CurrentGraphicsState.TextRenderingMode)
            {
                case TextRenderingMode.Fill:
                case TextRenderingMode.FillClip:
                case TextRenderingMode.FillStroke:
                case TextRenderingMode.FillStrokeClip:
                    Color c;
                    if (CurrentGraphicsState.TryGetNonstrokeColor(out c))
                    {
                        var savedTransform = Graphics.GetTransform();

                        // ?? we need to multiply by -1 in vertical coordinate as we use generated paths
                        var flipYMatrix = Matrix3x2.Identity; flipYMatrix.M22 = -1;
                        var tMatrix = Matrix3x2.Multiply(GetTextRenderingMatrix(), savedTransform);
                        var transform = Matrix3x2.Multiply(flipYMatrix, tMatrix);
                        Graphics.SetTransform(transform);
                        Graphics.FillPath(path, c);

                        Graphics.SetTransform(savedTransform);
                    }
                    else
                    {
                        // A pattern fill reads the state matrices, so they are replaced for the
                        // call by glyph-space versions that include the flip, then put back.
                        var savedMatrix = m_CurrentGraphicsState.Matrix;
                        var savedUserMatrix = m_CurrentGraphicsState.Transform;

                        // ?? we need to multiply by -1 in vertical coordinate as we use generated paths
                        var flipYMatrix = Matrix3x2.Identity; flipYMatrix.M22 = -1;
                        m_CurrentGraphicsState.Matrix = Matrix3x2.Multiply(flipYMatrix, GetTextRenderingMatrix());
                        m_CurrentGraphicsState.Transform = Matrix3x2.Multiply(flipYMatrix, Matrix3x2.Multiply(GetTextRenderingMatrixUserSpace(), m_CurrentGraphicsState.Transform));
                        FillPathComplex(path, CurrentGraphicsState.NonstrokeColor);

                        m_CurrentGraphicsState.Matrix = savedMatrix;
                        m_CurrentGraphicsState.Transform = savedUserMatrix;
                    }
                    break;
            }

            switch (CurrentGraphicsState.TextRenderingMode)
            {
                case TextRenderingMode.Stroke:
                case TextRenderingMode.StrokeClip:
                case TextRenderingMode.FillStroke:
                case TextRenderingMode.FillStrokeClip:
                    Color c;
                    if (CurrentGraphicsState.TryGetStrokeColor(out c))
                    {
                        // A null pen means no stroke is drawn.
                        var glyphStrokePen = CurrentGraphicsState.CreateGlyphStrokePen(c);
                        if (glyphStrokePen != null)
                        {
                            var savedTransform = Graphics.GetTransform();

                            // ?? we need to multiply by -1 in vertical coordinate as we use generated paths
                            var flipYMatrix = Matrix3x2.Identity; flipYMatrix.M22 = -1;
                            var tMatrix = Matrix3x2.Multiply(GetTextRenderingMatrix(), savedTransform);
                            // As with the fill, the flip is applied first, then the text matrix,
                            // then the earlier transform.
                            Graphics.SetTransform(flipYMatrix * tMatrix);
                            Graphics.DrawPath(path, glyphStrokePen);
                            Graphics.SetTransform(savedTransform);
                        }
                    }
                    break;
            }

            // Modes in none of these lists draw nothing and return the path to the caller to
            // dispose.
            switch (CurrentGraphicsState.TextRenderingMode)
            {
                case TextRenderingMode.Clip:
                case TextRenderingMode.FillClip:
                case TextRenderingMode.FillStrokeClip:
                case TextRenderingMode.StrokeClip:
                    // A clipping path is now owned by its ClipItem and is disposed when that clip
                    // is popped.
                    disposePath = false;
                    PushGlyphPathClip(path);
                    break;
                default:
                    disposePath = true;
                    break;
            }
        }

        /// <summary>
        /// Runs a Type 3 glyph's own content stream through this renderer with a temporary reader,
        /// then restores the reader, the resources and the saved graphics state, even if
        /// enumeration throws.
        /// </summary>
        public void DrawType3Glyph(FontType3 pdfFont, FontType3.Type3CharInfo ci)
        {
            SaveGraphicsState();

            var savedEnumerator = m_Enumerator;
            var savedResource = m_ResourceDictionary;
            try
            {
                // The font matrix is applied before the text rendering matrix, mapping glyph space
                // into user and device space.
                m_CurrentGraphicsState.Matrix = Matrix3x2.Multiply(pdfFont.FontMatrix, GetTextRenderingMatrix());
                m_CurrentGraphicsState.Transform = Matrix3x2.Multiply(pdfFont.FontMatrix, GetTextRenderingMatrixUserSpace());

                // A glyph whose font has no resources of its own keeps using the current ones.
                if (pdfFont.ResourceDictionary != null)
                    m_ResourceDictionary = pdfFont.ResourceDictionary;

                using (var stream = new System.IO.MemoryStream(ci.ContentStreamData))
                {
                    // The glyph's stream is read through a reader on the same document as the
                    // page.
                    m_Enumerator = new ContentStreamReader(
                        m_Enumerator.Doc, stream, true, m_ResourceDictionary);
                    Enumerate();
                }
            }
            finally
            {
                // The reader and resources are restored before the graphics state.
                m_Enumerator = savedEnumerator;
                m_ResourceDictionary = savedResource;

                RestoreGraphicsState();
            }
        }

        /// <summary>
        /// Fills a path by drawing a tiling pattern's content once for every tile that meets the
        /// path's bounds, each tile clipped to the pattern's box, and with the whole fill clipped
        /// to the path.
        /// </summary>
        public void FillTilingPattern(PathEx path, TilingPattern tp, ColorBase underlyingColor)
        {
            // find the greatest bboxCoord which is less than boundsCoord and equals to bboxCoord + step * int
            Func<float, float, float, float> GetCoord = (boundsCoord, bboxCoord, step) =>
            {
                // Example: a box edge at 0, a bounds edge at 25 and a step of 10 give 0 + 2 × 10 =
                // 20; a box edge at 5, a bounds edge at -12 and a step of 10 give 5 - 2 × 10 =
                // -15.
                if (bboxCoord < boundsCoord)
                    return bboxCoord + (int)((boundsCoord - bboxCoord) / step) * step;
                else
                    return bboxCoord - (float)Math.Ceiling((bboxCoord - boundsCoord) / step) * step;
            };

            // The path's bounds under the current user transform, used later to find which tiles
            // are needed.
            var region = path.GetBounds(m_CurrentGraphicsState.Transform);

            var m = tp.Matrix.HasValue ? tp.Matrix.Value : Matrix3x2.Identity;

            Matrix3x2 matrixInv;
            // A pattern matrix that cannot be inverted leaves the path unfilled.
            if (!Matrix3x2.Invert(m, out matrixInv))
                return;

            SaveGraphicsState();

            var savedEnumerator = m_Enumerator;
            var savedResource = m_ResourceDictionary;

            if (tp.ResourceDictionary != null)
                m_ResourceDictionary = tp.ResourceDictionary;

            try
            {
                // For an uncolored pattern, the tile content then paints with the supplied color.
                if (underlyingColor != null)
                    m_CurrentGraphicsState.NonstrokeColor = underlyingColor;

                // The bounds are carried into pattern space so that tile positions can be counted
                // in whole steps.
                var regionPattern = matrixInv.Transform(region).ToRect();

                float stepX = Math.Abs(tp.XStep);
                float stepY = Math.Abs(tp.YStep);
                // For a bounds rectangle running from x 25 to 45, a box edge at 0 and a step of
                // 10, tiles start at 20, 30 and 40; the loop stops at 50, since that is not below
                // 45.
                float XCoord = GetCoord(regionPattern.X, tp.BBox.X, stepX);
                float YCoord = GetCoord(regionPattern.Y, tp.BBox.Y, stepY);

                var savedTransform = Graphics.GetTransform();
                var transform2 = Matrix3x2.Multiply(CurrentGraphicsState.Matrix, savedTransform);
                Graphics.SetTransform(transform2);
                // The clip is built under the combined transform, and the plain transform is
                // restored straight away so that each tile can apply its own matrices.
                using (var clipRegion = Graphics.PushClip(path))
                {
                    Graphics.SetTransform(savedTransform);

                    using (System.IO.Stream stream = tp.ContentStream.GetStream())
                    {
                        var matr = Matrix3x2.Identity;

                        float limX = regionPattern.Right;
                        float limY = regionPattern.Bottom;
                        // Tiles advance by the step, so neighbouring tiles abut exactly; with a
                        // step of 10 the tiles start at 0, 10, 20 and so on.
                        for (float ycoord = matr.M32 = YCoord; ycoord < limY; ycoord = matr.M32 += stepY)
                        {
                            for (float xcoord = matr.M31 = XCoord; xcoord < limX; xcoord = matr.M31 += stepX)
                            {
                                // The tile offset is applied first and then the pattern matrix, so
                                // tiles advance along the pattern's own axes.
                                Matrix3x2 matrix2 = Matrix3x2.Multiply(matr, m);
                                m_CurrentGraphicsState.Matrix = Matrix3x2.Multiply(matrix2, TillingInitialMatrix);
                                m_CurrentGraphicsState.Transform = matrix2;

                                // The rectangle covers the box's size from the origin of the
                                // tile's coordinate space.
                                PushClipRect(new RectangleF(0, 0, tp.BBox.Width, tp.BBox.Height));
                                // The same stream is rewound and read again by a new reader for
                                // every tile.
                                stream.Seek(0, SeekOrigin.Begin);

                                m_Enumerator = new ContentStreamReader(
                                    m_Enumerator.Doc, stream, true, m_ResourceDictionary);
                                Enumerate();
                                PopClipPath();

                                // A step of zero would never advance the position, so only one
                                // tile is drawn in that direction.
                                if (FC.EQ(stepX, 0f))
                                    break;
                            }

                            if (FC.EQ(stepY, 0f))
                                break;
                        }
                    }
                }
            }
            finally
            {
                // Restored in the finally block, so a failing tile still leaves the renderer's
                // reader and resources as they were.
                m_Enumerator = savedEnumerator;
                m_ResourceDictionary = savedResource;
                RestoreGraphicsState();
            }
        }

        /// <summary>
        /// Intersects the stored bounds of every active clip. Example: (0, 0, 100, 100) and (50,
        /// 50, 100, 100) give (50, 50, 50, 50).
        /// </summary>
        public RectangleF GetClipBounds()
        {
            if (_currentClipping.Count <= 0)
                return RectangleF.Empty;

            // With no clips, the method returns early with an empty rectangle.
            var result = _currentClipping[0].Bounds;
            for (int i = 1; i < _currentClipping.Count; i++)
                result = RectangleF.Intersect(result, _currentClipping[i].Bounds);
            return result;
        }
    }
}
