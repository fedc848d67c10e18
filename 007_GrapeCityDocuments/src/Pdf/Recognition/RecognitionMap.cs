/*
 * Extracts positioned text from one PDF page and groups it into paragraphs. Builder walks the
 * page's content stream and hands each text block to ProcessTextBlock, which splits it at spaces
 * into TextTokens, measured in a frame rotated by the text angle (the "R" coordinates). The tokens
 * are sorted into TextLayers by that angle. Build(options) then runs a fixed sequence of stages
 * over each layer, reporting to an optional callback after each one: drop overlapping tokens, join
 * neighbouring tokens, form lines, group lines into clusters, split clusters on spacing changes,
 * absorb smaller-font clusters, split into paragraphs, insert virtual spaces. The order matters
 * because Linearization clears layer.Tokens and Clustering clears layer.Lines, so later stages see
 * only the lists built just before them. BuildTextMap finally flattens the clusters into a Map
 * with one text string, in content-stream order, reversing right-to-left runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Recognition.TextMap;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using static GrapeCity.Documents.Pdf.Text.Font;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Pdf.Recognition
{
    using TextMapChar = TextMap.Char;

    /// <summary>
    /// Holds the recognized text of a page as TextLayers. It is filled by Build(page, ...) and read
    /// through TextLayers, Clone or BuildTextMap.
    /// </summary>
    internal class RecognitionMap
    {
        /// <summary>
        /// Groups the Comparison methods passed to List.Sort by the stages. They share the
        /// KoefPrecision tolerance from Options.
        /// </summary>
        internal class Comparer
        {
            /// <summary>
            /// The options are read by the comparisons and by the stages that receive the comparer.
            /// </summary>
            public readonly RecognitionOptions Options;

            public Comparer(RecognitionOptions options)
            {
                Options = options;
            }

            /// <summary>
            /// Orders tokens by rotated X alone. Linearization relies on this order so that it can
            /// scan tokens left to right and stop at the first one that is too far away.
            /// </summary>
            public int CompareBaseLineX_R(TextToken x, TextToken y) {
                return Math.Sign(x.PositionR.X - y.PositionR.X);
            }

            /// <summary>
            /// Two tokens count as on the same baseline when their rotated Y values differ by less
            /// than KoefPrecision times the smaller font height; then X decides. Example:
            /// KoefPrecision 0.2 and heights 10 and 12 give a threshold of 2, so dy 1.5 falls back
            /// to comparing X, while dy 3 orders by Y.
            /// </summary>
            public int CompareBaseLineYX_R(TextToken x, TextToken y) {
                float dy = x.PositionR.Y - y.PositionR.Y;
                float fontSize = Math.Min(x.Attrs.FontSizeY, y.Attrs.FontSizeY);
                if (Math.Abs(dy) < Options.KoefPrecision * fontSize)
                    return Math.Sign(x.PositionR.X - y.PositionR.X);
                return Math.Sign(dy);
            }

            /// <summary>
            /// A line carries either a horizontal baseline (BaseLineR) or a vertical one
            /// (BaseLineVR), and the unset one is NaN. The baseline x has is compared with y's
            /// baseline of the same kind, or with y's other kind when that one is NaN.
            /// </summary>
            public int CompareBaseLineYX_R(TextLine x, TextLine y)
            {
                float dy;
                if (float.IsNaN(x.BaseLineR))
                    dy = x.BaseLineVR - (float.IsNaN(y.BaseLineVR) ? y.BaseLineR : y.BaseLineVR);
                else
                    dy = x.BaseLineR - (float.IsNaN(y.BaseLineR) ? y.BaseLineVR : y.BaseLineR);
                // The tolerance uses the smaller of the two lines' largest font heights, so a tall
                // line does not widen the match for a small one.
                float fontSize = Math.Min(x.GetMaxFontSizeY(), y.GetMaxFontSizeY());
                if (Math.Abs(dy) < Options.KoefPrecision * fontSize)
                    return Math.Sign(x.GetLeftR() - y.GetLeftR());
                return Math.Sign(dy);
            }
        }

        /// <summary>
        /// A content-stream processor that overrides only the text-showing operators and forwards
        /// every non-empty text block to Map.ProcessTextBlock, together with the page bounds and a
        /// running operator counter.
        /// </summary>
        internal class Builder : ContentStreamProcessor
        {
            /// <summary>
            /// The map that receives the tokens; its TextLayers grow while Do() runs.
            /// </summary>
            public readonly RecognitionMap Map;
            /// <summary>
            /// Counts calls to the two text-showing overrides. Each token stores this value, and
            /// BuildTextMap later orders clusters by the smallest one, so the output follows the
            /// content-stream order.
            /// </summary>
            private int _operatorIndex;
            /// <summary>
            /// Render-size page rectangle; text blocks that do not meet it are discarded.
            /// </summary>
            private RectangleF _pageBounds;

            public Builder(IContentStreamEnumerator enumerator, Matrix3x2 userToDeviceMatrix,
                Graphics.ResourceDictionary resourceDictionary, RecognitionMap map, RectangleF pageBounds)
                : base(enumerator, userToDeviceMatrix, resourceDictionary)
            {
                Map = map;
                _pageBounds = pageBounds;
            }

            /// <summary>
            /// Wraps the single string in a PdfArray so that the same BuildTextBlock call used for
            /// the array operator can be reused.
            /// </summary>
            protected override void ShowText(PdfString str)
            {
                PdfArray array = new PdfArray();
                array.Add(str);
                Matrix3x2 textRenderingMatrix = m_CurrentGraphicsState.GetTextRenderingMatrix();
                // With no current font, tb is null and nothing is recorded, but the counter still
                // advances, so later tokens keep their position in operator order.
                var tb = m_CurrentGraphicsState.Font?.BuildTextBlock(this, array, true);
                if (tb != null && tb.Count > 0)
                    Map.ProcessTextBlock(tb, CurrentGraphicsState, textRenderingMatrix, _pageBounds, _operatorIndex);
                _operatorIndex++;
            }

            /// <summary>
            /// Array-form text showing passes its array straight to BuildTextBlock; the rest
            /// matches ShowText, including the counter increment for empty or unbuildable blocks.
            /// </summary>
            protected override void OpShowTextGlyphPositioning(IPdfArrayHolder str)
            {
                Matrix3x2 textRenderingMatrix = m_CurrentGraphicsState.GetTextRenderingMatrix();
                var tb = m_CurrentGraphicsState.Font?.BuildTextBlock(this, str.Value, true);
                if (tb != null && tb.Count > 0)
                    Map.ProcessTextBlock(tb, CurrentGraphicsState, textRenderingMatrix, _pageBounds, _operatorIndex);
                _operatorIndex++;
            }
        }

        /// <summary>
        /// Converts one text block into tokens in a layer. Clip-only and invisible text is ignored,
        /// as are blocks that fail the FC.AreIntersect test against the page bounds, matrices for
        /// which DMatrix.TryCreate fails, and matrices with a zero scale. A zero scale would give a
        /// zero font size, and the later tolerance checks multiply by font size.
        /// </summary>
        private void ProcessTextBlock(TextBlock tb, ContentStreamProcessor.GraphicsState gs, Matrix3x2 m,
            RectangleF pageBounds, int operatorIndex)
        {
            var renderingMode = gs.TextRenderingMode;
            if (renderingMode == TextRenderingMode.Clip || renderingMode == TextRenderingMode.Invisible)
                return;
            if (!FC.AreIntersect((Quadrilateral)pageBounds, tb.GetBounds()))
                return;
            if (!DMatrix.TryCreate(m, out var mm))
                return;
            if ((mm.ScaleX == 0) || (mm.ScaleY == 0))
                return;
            bool vert = tb is VTextBlock;
            // One TextAttrs instance is shared by every token cut from this block. The font sizes
            // are the absolute scale factors of the text rendering matrix.
            TextAttrs attributes = new TextAttrs
            {
                Font = gs.Font,
                FontSizeX = Math.Abs(mm.ScaleX),
                FontSizeY = Math.Abs(mm.ScaleY),
                RenderingMode = renderingMode,
                StrokeColor = gs.StrokeColor,
                NonStrokeColor = gs.NonstrokeColor
            };
            // For Type3 fonts the glyph space comes from FontMatrix, so the sizes are scaled by
            // the size of the transformed FontBBox. Example: a FontMatrix scale of 0.001 and a
            // bbox 1000 units wide give a width factor of 1.
            var fontType3 = attributes.Font as FontType3;
            if (fontType3 != null)
            {
                Quadrilateral q = fontType3.FontMatrix.Transform(fontType3.FontBBox);
                RectangleF r = q.ToRect();
                attributes.FontSizeX *= r.Width;
                attributes.FontSizeY *= r.Height;
            }
            // The rotation is normalized into the range 0 to 2π, so -π/2 becomes 3π/2; layers are
            // matched on this value.
            float angle = mm.Rotation;
            if (angle < 0)
                angle = (float)Math.PI * 2 + angle;
            // Vertical text runs down its own axis, so π/2 and the skew are added, and the result
            // is wrapped back below 2π once.
            if (vert)
            {
                angle += (float)Math.PI / 2 + mm.SkewX;
                if (angle > Math.PI * 2)
                    angle -= (float)Math.PI * 2;
            }

            // revHM undoes the text rotation. Every point passed through it lands in the R frame,
            // where text runs along +X and the baseline is a constant Y.
            Matrix3x2 revHM = Matrix3x2.CreateRotation(-angle);
            // right is the advance along the writing direction in text space. It accumulates
            // Dimension plus Spacing for every item, including the skipped ones, so gaps stay as
            // distance instead of characters.
            float right = 0;
            int i = 0;
            while (i < tb.Count)
            {
                // Items without CharInfo and space characters only move the pen; they never start
                // a token or appear in one.
                while (i < tb.Count && (tb[i].CharInfo == null || tb[i].CharInfo.IsSpace))
                {
                    right += tb[i].Dimension + tb[i].Spacing;
                    ++i;
                }
                if (i >= tb.Count)
                    break;

                TextToken tt;
                PointF ep1, ep2;
                Matrix3x2 m2;
                // Vertical blocks offset the pen along y and take the token's side edges from
                // RightOffset and LeftOffset. Horizontal blocks offset along x and take the edges
                // from FontAscent above and the negated FontDescent below the baseline.
                if (vert)
                {
                    m2 = Matrix3x2.Multiply(new Matrix3x2(1, 0, 0, 1, 0, right), m);
                    var block = (VTextBlock)tb;
                    tt = new VertTextToken();
                    ep1 = revHM.Transform(m2.Transform(block.RightOffset, 0));
                    ep2 = revHM.Transform(m2.Transform(block.LeftOffset, 0));
                }
                else
                {
                    m2 = Matrix3x2.Multiply(new Matrix3x2(1, 0, 0, 1, right, 0), m);
                    var block = (HTextBlock)tb;
                    tt = new HorzTextToken();
                    ep1 = revHM.Transform(m2.Transform(0, block.FontAscent));
                    ep2 = revHM.Transform(m2.Transform(0, -block.FontDescent));
                }

                tt.OperatorIndex = operatorIndex;
                tt.Attrs = attributes;
                // Position is the token origin in device space, and PositionR is the same point in
                // the R frame.
                tt.Position = m2.Transform(0, 0);
                tt.PositionR = revHM.Transform(tt.Position);
                // The top and bottom distances are measured along rotated Y from the baseline.
                // Their sign reflects the orientation, and Linearization refuses to join tokens
                // whose ToTopEdgeR signs differ.
                tt.ToTopEdgeR = tt.PositionR.Y - ep1.Y;
                tt.ToBottomEdgeR = ep2.Y - tt.PositionR.Y;
                // prevRight starts at the token origin, so the first item's DimensionR is its own
                // rotated width.
                float prevRight = tt.PositionR.X;

                // Each item's end point is taken from m (not m2) at the cumulative advance, so
                // DimensionR is the rotated X distance between consecutive glyph ends. Example:
                // with an unrotated scale-1 matrix, advances 5 and 6 give widths 5 and 6.
                while (i < tb.Count && tb[i].CharInfo != null && !tb[i].CharInfo.IsSpace)
                {
                    TextBlockItem bti = tb[i];
                    TextTokenItem tti = new TextTokenItem {
                        CharInfo = bti.CharInfo,
                    };
                    PointF cur;
                    if (vert)
                        cur = revHM.Transform(m.Transform(0, right + bti.Dimension));
                    else
                        cur = revHM.Transform(m.Transform(right + bti.Dimension, 0));
                    // The pen moves past the glyph and its spacing; a non-zero Spacing then ends
                    // this token after the current item.
                    right += bti.Dimension + bti.Spacing;
                    tti.DimensionR = cur.X - prevRight;
                    prevRight = cur.X;
                    tt.Add(tti);
                    ++i;
                    // break text run on space char
                    if (bti.Spacing != 0)
                        break;
                }

                // The first layer whose angle lies within c_AngleCompareProcision of this one is
                // reused; otherwise a new layer is created. Tokens are appended to a layer in
                // content-stream order.
                var layer = TextLayers.FirstOrDefault(item_ => Math.Abs(item_.RotationAngle - angle) < c_AngleCompareProcision);
                if (layer == null)
                {
                    layer = new TextLayer(angle);
                    layer.Tokens = new List<TextToken>();
                    TextLayers.Add(layer);
                }

                tt.Owner = layer;
                layer.Tokens.Add(tt);
            }
        }

        /// <summary>
        /// Drops one token from each pair in a layer whose overlap exceeds KoefTokensIntersection
        /// of either token's area. The more-covered token goes. Example: areas 10 and 40 with an
        /// intersection of 8 give k1 0.8 and k2 0.2, so with a limit of 0.5 the first token (i1) is
        /// removed. Swapping the areas removes the second token (i2) instead. Equal ratios remove
        /// i2.
        /// </summary>
        private void RemoveIntersectingTokens(RecognitionOptions options)
        {
            float maxKoef = options.KoefTokensIntersection;
            foreach (var layer in TextLayers) {
                int i1 = 0;
                // r1 is taken once, and i1 is compared with every later token; removals of i2 keep
                // i2 in place so the shifted token is examined next.
                while (i1 < layer.Tokens.Count) {
                    RectangleF r1 = layer.Tokens[i1].GetBoundsR();
                    int i2 = i1 + 1;
                    while (i2 < layer.Tokens.Count) {
                        RectangleF r2 = layer.Tokens[i2].GetBoundsR();
                        RectangleF r3 = RectangleF.Intersect(r1, r2);
                        float intersectArea = r3.Width * r3.Height;
                        float k1 = intersectArea / (r1.Width * r1.Height);
                        float k2 = intersectArea / (r2.Width * r2.Height);
                        if (k1 > maxKoef || k2 > maxKoef) {
                            if (k1 > k2)
                                break;
                            layer.Tokens.RemoveAt(i2);
                        } else
                            ++i2;
                    }
                    // i2 stays below Count only when the inner loop broke because i1 must go. i1
                    // is then not advanced, so the token that slides into its slot is checked
                    // against the rest.
                    if (i2 < layer.Tokens.Count)
                        layer.Tokens.RemoveAt(i1);
                    else
                        ++i1;
                }
            }
        }

        /// <summary>
        /// Joins neighbouring tokens in the YX order set by Build. A pair merges only when the
        /// tokens share a baseline, have close font sizes, the same rendering mode and the relevant
        /// colours, overlap no more than half of either area, and tt2 starts just after tt1. After
        /// a merge, i stays put, so the grown token is tried against the next one.
        /// </summary>
        private void Tokenization(RecognitionOptions options)
        {
            float koefPrecision = options.KoefPrecision;
            float koefTokenization = options.KoefTokenization;

            foreach (var layer in TextLayers) {
                // count is the index of the last pair start, and it shrinks with every removal so
                // that i + 1 stays in range.
                int count = layer.Tokens.Count - 1;
                int i = 0;
                while (i < count) {
                    var tt1 = layer.Tokens[i];
                    var tt2 = layer.Tokens[i + 1];
                    float fontSizeX = Math.Min(tt1.Attrs.FontSizeX, tt2.Attrs.FontSizeX);
                    float fontSizeY = Math.Min(tt1.Attrs.FontSizeY, tt2.Attrs.FontSizeY);
                    if (Math.Abs(tt1.PositionR.Y - tt2.PositionR.Y) > koefPrecision * fontSizeY) {
                        ++i;
                        continue;
                    }
                    if (Math.Abs(tt1.Attrs.FontSizeX - tt2.Attrs.FontSizeX) > koefPrecision * fontSizeX) {
                        ++i;
                        continue;
                    }
                    if (Math.Abs(tt1.Attrs.FontSizeY - tt2.Attrs.FontSizeY) > koefPrecision * fontSizeY) {
                        ++i;
                        continue;
                    }
                    if (tt1.Attrs.RenderingMode != tt2.Attrs.RenderingMode) {
                        ++i;
                        continue;
                    }
                    // Fill modes must match non-stroke colour and stroke modes must match stroke
                    // colour; FillStroke modes check both. The continue inside these switches
                    // skips to the next pair of the while loop.
                    switch (tt1.Attrs.RenderingMode) {
                        case TextRenderingMode.Fill:
                        case TextRenderingMode.FillClip:
                        case TextRenderingMode.FillStroke:
                        case TextRenderingMode.FillStrokeClip:
                            if (!tt1.Attrs.NonStrokeColor.Equals(tt2.Attrs.NonStrokeColor)) {
                                ++i;
                                continue;
                            }
                            break;
                    }
                    switch (tt1.Attrs.RenderingMode) {
                        case TextRenderingMode.Stroke:
                        case TextRenderingMode.StrokeClip:
                        case TextRenderingMode.FillStroke:
                        case TextRenderingMode.FillStrokeClip:
                            if (!tt1.Attrs.StrokeColor.Equals(tt2.Attrs.StrokeColor)) {
                                ++i;
                                continue;
                            }
                            break;
                    }

                    RectangleF r1 = tt1.GetBoundsR();
                    RectangleF r2 = tt2.GetBoundsR();
                    RectangleF r3 = RectangleF.Intersect(r1, r2);
                    float intersectArea = r3.Width * r3.Height;
                    if (intersectArea / (r1.Width * r1.Height) > 0.5f || intersectArea / (r2.Width * r2.Height) > 0.5f) {
                        ++i; continue;
                    }

                    // t1_right is tt1's start and t1_right2 its end. tt2 must start after tt1's
                    // start, and the gap from tt1's end must be below KoefTokenization times the
                    // width; an overlap counts as a negative gap. Example: tt1 spans 100 to 120
                    // and tt2 starts at 123, with width 10 and a factor of 0.5; the gap of 3 is
                    // below 5, so the pair merges.
                    float t1_right = tt1.PositionR.X;
                    float t1_right2 = t1_right + tt1.GetSizeR();
                    float t2_left = tt2.PositionR.X;
                    if (t2_left > t1_right && t2_left - t1_right2 < koefTokenization * fontSizeX) {
                        float delta = t2_left - t1_right2;
                        // A positive gap widens tt1's last item, and an overlap narrows tt2's
                        // first item. Example: tt2 at 118 adds -2 to its first width.
                        if (delta > 0)
                            tt1[tt1.Count - 1].DimensionR += delta;
                        else
                            tt2[0].DimensionR += delta;
                        tt1.AddRange(tt2);
                        // The merged token keeps the earlier operator index, so cluster ordering
                        // in BuildTextMap still sees its first text operator.
                        tt1.OperatorIndex = Math.Min(tt1.OperatorIndex, tt2.OperatorIndex);
                        layer.Tokens.RemoveAt(i + 1);
                        --count;
                    } else
                        ++i;
                }
            }
        }

        /// <summary>
        /// Builds lines greedily per layer. Tokens are sorted by X; each token not yet used starts
        /// a line, and the scan to its right collects matching tokens, setting their slots to null
        /// so the outer loop skips them. The scan stops at the first token starting more than
        /// KoefLinearization times the width past the line's last token, because every later token
        /// starts even further right.
        /// </summary>
        private void Linearization(Comparer comparer)
        {
            float koefPrecision = comparer.Options.KoefPrecision;
            float koefLinearization = comparer.Options.KoefLinearization;
            float koefLinearizationIntersection = comparer.Options.KoefLinearizationIntersection;

            foreach (var layer in TextLayers) {
                layer.Tokens.Sort(comparer.CompareBaseLineX_R);
                layer.Lines = new List<TextLine>();
                int i1 = 0, count = layer.Tokens.Count;
                while (i1 < count) {
                    var tt1 = layer.Tokens[i1];
                    if (tt1 == null) {
                        ++i1;
                        continue;
                    }
                    TextLine tln = new TextLine { Owner = layer };
                    // A line records only the baseline kind of its first token, leaving the other
                    // NaN until a token of that kind joins.
                    if (tt1.Vertical)
                        tln.BaseLineVR = tt1.PositionR.Y;
                    else
                        tln.BaseLineR = tt1.PositionR.Y;
                    tln.Add(tt1);
                    tt1.Owner = tln;
                    layer.Lines.Add(tln);
                    // These running maxima become the line's sizes for the tolerance checks
                    // against later candidates.
                    float tln_fontSizeX = tt1.Attrs.FontSizeX;
                    float lineFontSizeY = tt1.Attrs.FontSizeY;
                    int i2 = i1 + 1;
                    while (i2 < count) {
                        var tt0 = tln.Last;
                        var tt2 = layer.Tokens[i2];
                        float fontSizeY;

                        // Checks whether tt2 fits the line. It reads fontSizeY, which must be
                        // assigned before the call. The checks are a close font height, the same
                        // ToTopEdgeR sign as the line's first token, and a baseline within
                        // tolerance. When the line has no baseline of tt2's kind yet, the
                        // FC.GetIntersection2 value of the two vertical extents must reach
                        // KoefLinearizationIntersection instead.
                        bool IsTokenMatchLine()
                        {
                            // Example: a line height of 12, tt2 height 10 and a factor of 0.2 give
                            // a threshold of 2, and the difference of 2 is not greater, so this
                            // check passes.
                            if (Math.Abs(lineFontSizeY - tt2.Attrs.FontSizeY) > koefPrecision * fontSizeY)
                                return false;
                            if (Math.Sign(tt2.ToTopEdgeR) != Math.Sign(tln.First.ToTopEdgeR))
                                return false;
                            float lb = tt2.Vertical ? tln.BaseLineVR : tln.BaseLineR;
                            if (float.IsNaN(lb)) {
                                RectangleF r1 = tln.GetBoundsR();
                                RectangleF r2 = tt2.GetBoundsR();
                                float winterHeight = (float)FC.GetIntersection2(r1.Top, r1.Bottom, r2.Top, r2.Bottom);
                                return winterHeight >= koefLinearizationIntersection;
                            }
                            return Math.Abs(lb - tt2.PositionR.Y) <= koefPrecision * fontSizeY;
                        }

                        // Null slots are tokens already placed in an earlier line.
                        if (tt2 == null) {
                            ++i2;
                            continue;
                        }
                        float tln_right = tt0.GetRightR();
                        float t2_left = tt2.PositionR.X;
                        float fontSizeX = Math.Min(tln_fontSizeX, tt2.Attrs.FontSizeX);
                        // The distance is measured from the last token added, not from the line's
                        // first token, so a line can extend step by step.
                        if (t2_left - tln_right > koefLinearization * fontSizeX)
                            break;
                        fontSizeY = Math.Min(lineFontSizeY, tt2.Attrs.FontSizeY);
                        if (IsTokenMatchLine()) {
                            tln.Add(tt2);
                            tt2.Owner = tln;
                            // A token of the other orientation supplies the baseline kind the line
                            // was missing; an existing baseline is never moved.
                            if (tt2.Vertical) {
                                if (float.IsNaN(tln.BaseLineVR))
                                    tln.BaseLineVR = tt2.PositionR.Y;
                            }
                            else {
                                if (float.IsNaN(tln.BaseLineR))
                                    tln.BaseLineR = tt2.PositionR.Y;
                            }

                            tln_fontSizeX = Math.Max(tln_fontSizeX, tt2.Attrs.FontSizeX);
                            lineFontSizeY = Math.Max(lineFontSizeY, tt2.Attrs.FontSizeY);
                            layer.Tokens[i2] = null;
                        }
                        ++i2;
                    }
                    ++i1;
                }
                // From here on, a layer holds only Lines; Clustering and the later stages never
                // read Tokens.
                layer.Tokens = null;
            }
        }

        /// <summary>
        /// Snapshot of one line's largest font height and rotated left and right edges for the
        /// paragraph tests. Empty has a null Line, which MatchRight and MatchLeft accept as a
        /// match, while RightToLeft and LeftToRight give fixed answers.
        /// </summary>
        private struct TextLineInfo
        {
            public static readonly TextLineInfo Empty = new TextLineInfo();

            public TextLine Line;
            public float FontSize;
            public float RightR;
            public float LeftR;

            public TextLineInfo(TextLine line)
            {
                this.Line = line;
                this.FontSize = line.GetMaxFontSizeY();
                this.RightR = line.GetRightR();
                this.LeftR = line.GetLeftR();
            }
        }

        /// <summary>
        /// Bundles a cluster with its bounds and smallest operator index, computed once in the
        /// constructor.
        /// </summary>
        private class TextClusterInfo
        {
            public TextCluster Cluster;
            public RectangleF Bounds;
            public int MinOperatorIndex;
            
            public TextClusterInfo(TextCluster cluster)
            {
                Cluster = cluster;
                Bounds = cluster.GetBounds();
                MinOperatorIndex = cluster.GetMinOperatorIndex();
            }
        }

        private class TextClusterGroup
        {
            public readonly List<TextClusterInfo> Clusters = new List<TextClusterInfo>();
        }

        /// <summary>
        /// Uses the same rule as Comparer for mixed baseline kinds, with a strict limit of the
        /// smaller font times koefPrecision. Example: fonts 10 and 14 with a factor of 0.2 give a
        /// limit of 2, so baselines 100 and 101.5 match.
        /// </summary>
        private bool AreLinesHaveSameBaseLine(float bl1, float blv1, float fs1, float bl2, float blv2, float fs2, float koefPrecision)
        {
            float fontSize = Math.Min(fs1, fs2) * koefPrecision;
            float dy;
            if (float.IsNaN(bl1))
                dy = blv1 - (float.IsNaN(blv2) ? bl2 : blv2);
            else
                dy = bl1 - (float.IsNaN(bl2) ? blv2 : bl2);
            return Math.Abs(dy) < fontSize;
        }

        private bool AreLinesHaveSameBaseLine(TextLine tln1, TextLine tln2, float koefPrecision)
        {
            return AreLinesHaveSameBaseLine(tln1.BaseLineR, tln1.BaseLineVR, tln1.GetMaxFontSizeY(), tln2.BaseLineR, tln2.BaseLineVR, tln2.GetMaxFontSizeY(), koefPrecision);
        }

        /// <summary>
        /// Groups lines into clusters per layer. After sorting by baseline and X, the first
        /// remaining line seeds a cluster. A remaining line joins when any member has a similar
        /// font size, overlaps it horizontally, and lies within KoefClustering times that size
        /// vertically. After each join the scan restarts at 0, because the grown cluster may now
        /// reach lines rejected earlier.
        /// </summary>
        private void Clustering(Comparer comparer)
        {
            float koefPrecision = comparer.Options.KoefPrecision;
            float koefClustering = comparer.Options.KoefClustering;

            foreach (var layer in TextLayers) {
                layer.Lines.Sort(comparer.CompareBaseLineYX_R);
                layer.Clusters = new List<TextCluster>();
                var lines = layer.Lines;
                while (lines.Count > 0) {

                    TextCluster tc = new TextCluster { Owner = layer };
                    tc.Add(lines[0]);
                    lines[0].Owner = tc;
                    layer.Clusters.Add(tc);
                    lines.RemoveAt(0);
                    int i = 0;
                    while (i < lines.Count) {
                        var tln2 = lines[i];
                        RectangleF tln2Bounds = tln2.GetBoundsR();
                        float bl1 = float.IsNaN(tln2.BaseLineR) ? tln2.BaseLineVR : tln2.BaseLineR;
                        float fs1 = tln2.GetMaxFontSizeY();
                        int k = 0;
                        for (;k < tc.Count; k++) {
                            var tln1 = tc[k];
                            RectangleF tln1Bounds = tln1.GetBoundsR();
                            float bl2 = float.IsNaN(tln1.BaseLineR) ? tln1.BaseLineVR : tln1.BaseLineR;
                            float fs2 = tln1.GetMaxFontSizeY();
                            float fs = Math.Min(fs1, fs2);
                            if (Math.Abs(fs1 - fs2) < fs * koefPrecision) {
                                float vertSpace;
                                // bl1 belongs to the candidate. If it lies below the member, the
                                // gap runs from the member's bottom to the candidate's top;
                                // otherwise the reverse. A negative gap means overlap, and the
                                // absolute value lets overlaps up to the same limit pass. Example:
                                // font 10 and a factor of 1.5 allow a gap of 15.
                                if (bl1 > bl2)
                                    vertSpace = tln2Bounds.Top - tln1Bounds.Bottom;
                                else
                                    vertSpace = tln1Bounds.Top - tln2Bounds.Bottom;
                                if (FC.LEQ(tln2Bounds.Left, tln1Bounds.Right)
                                    && FC.LEQ(tln1Bounds.Left, tln2Bounds.Right)
                                    && Math.Abs(vertSpace) <= koefClustering * fs) {
                                    break;
                                }
                            }
                        }
                        if (k < tc.Count) {
                            tln2.Owner = tc;
                            tc.Add(tln2);
                            lines.RemoveAt(i);
                            i = 0;
                        }
                        else
                            ++i;
                    }
                }
                // Inside each sorted cluster, adjacent lines on the same baseline are joined by
                // appending the second line's tokens. l is not advanced after a join, so the
                // merged line is checked against the next one.
                foreach (var tc in layer.Clusters) {
                    tc.Sort(comparer.CompareBaseLineYX_R);
                    int count = tc.Count - 1;
                    int l = 0;
                    while (l < count) {
                        TextLine tln1 = tc[l];
                        TextLine tln2 = tc[l + 1];
                        if (AreLinesHaveSameBaseLine(tln1, tln2, koefPrecision)) {
                            tln1.AddRange(tln2);
                            tc.RemoveAt(l + 1);
                            --count;
                        } else
                            ++l;
                    }
                }
                // Lines has now been distributed into Clusters and is no longer read.
                layer.Lines = null;
            }
            // Drop-cap and same-baseline cluster merging runs as part of this stage, before the
            // Stage4 callback.
            ClustersMergingLargeFontSize(comparer);
        }

        TextCluster SplitCluster(TextCluster tc, int splitPos)
        {
            TextCluster cx = new TextCluster { Owner = tc.Owner };
            while (splitPos < tc.Count) {
                var tln = tc[splitPos];
                tln.Owner = cx;
                cx.Add(tln);
                tc.RemoveAt(splitPos);
            }
            return cx;
        }

        /// <summary>
        /// Splits clusters of three or more lines at the first unusually large gap between lines.
        /// Gaps run from one line's bottom to the next line's top. They are averaged after dropping
        /// the first smallest and the first largest. The first gap above that average by more than
        /// KoefInterlineChange times the smaller font height starts a new cluster.
        /// </summary>
        private void InterlineChangeDetection(RecognitionOptions options)
        {
            float koefInterlineChange = options.KoefInterlineChange;
            List<float> list = new List<float>();
            foreach (var layer in TextLayers) {
                int i = 0;
                while (i < layer.Clusters.Count) {
                    TextCluster tc = layer.Clusters[i];
                    if (tc.Count < 3) {
                        ++i;
                        continue;
                    }
                    list.Clear();

                    float minDy = float.MaxValue;
                    int minDyIndex = -1;
                    float maxDy = float.MinValue;
                    int maxDyIndex = -1; ;
                    for (int k = 0, count = tc.Count - 1; k < count; k++) {
                        TextLine tln1 = tc[k];
                        TextLine tln2 = tc[k + 1];
                        RectangleF r1 = tln1.GetBoundsR();
                        RectangleF r2 = tln2.GetBoundsR();
                        float dy = r2.Top - r1.Bottom;
                        list.Add(dy);
                        if (minDy > dy) {
                            minDy = dy;
                            minDyIndex = k;
                        }
                        if (maxDy < dy) {
                            maxDy = dy;
                            maxDyIndex = k;
                        }
                    }
                    // Example: gaps 2, 2, 2, 10 with font 10 and a factor of 0.5. The smallest is
                    // at index 0 and the largest at index 3, so the average is 2. The gap of 10
                    // exceeds it by 8, which is more than 5, so splitPos is 4.
                    float avrg = 0;
                    for (int k = 0; k < list.Count; k++) {
                        if (k != minDyIndex && k != maxDyIndex)
                            avrg += list[k];
                    }
                    avrg /= (list.Count - 2);
                    int splitPos = -1;
                    for (int k = 0; k < list.Count; k++) {
                        var fontSize = Math.Min(tc[k].GetMaxFontSizeY(), tc[k + 1].GetMaxFontSizeY());
                        if (list[k] > avrg && Math.Abs(avrg - list[k]) > fontSize * koefInterlineChange) {
                            splitPos = k + 1;
                            break;
                        }
                    }
                    if (splitPos >= 0) {
                        TextCluster row2 = SplitCluster(tc, splitPos);
                        layer.Clusters.Insert(i + 1, row2);
                    }
                    // i always advances, so an inserted second half is examined next and may be
                    // split again.
                    ++i;
                }
            }
        }

        /// <summary>
        /// Returns the first line in list order whose baseline matches by AreLinesHaveSameBaseLine,
        /// or null.
        /// </summary>
        private TextLine FindLineWithSameBaseLine(IList<TextLine> lines, float baseLine, float baseLineV, float fontSize, float koefPrecision)
        {
            foreach (var tln in lines) {
                if (AreLinesHaveSameBaseLine(tln.BaseLineR, tln.BaseLineVR, tln.GetMaxFontSizeY(), baseLine, baseLineV, fontSize, koefPrecision))
                    return tln;
            }
            return null;
        }

        /// <summary>
        /// True when every line of tc2 has a baseline partner in tc1, and also when tc2 is empty.
        /// It does not require the partners to be distinct.
        /// </summary>
        private bool AreAllLinesBaseLineMatch(RecognitionOptions options, TextCluster tc1, TextCluster tc2)
        {
            float koefPrecision = options.KoefPrecision;
            foreach (var tln2 in tc2) {
                if (FindLineWithSameBaseLine(tc1, tln2.BaseLineR, tln2.BaseLineVR, tln2.GetMaxFontSizeY(), koefPrecision) == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Chooses where a token goes in a line by rotated X. Index 0 is used when the token ends
        /// before the line starts, i + 1 when it fits between token i's right edge and token i +
        /// 1's start, and i or i - 1 when it ends before token i. Falling out of the loop appends
        /// after the last token.
        /// </summary>
        private int FindTextTokenInsertPos(TextLine tlnDest, RectangleF ttBounds)
        {
            if (FC.LEQ(ttBounds.Right, tlnDest.GetLeftR()))
                return 0;
            int i = 0;
            for (; i < tlnDest.Count - 1; i++) {
                if (FC.LEQ(ttBounds.Left, tlnDest[i + 1].PositionR.X) && FC.GEQ(ttBounds.Right, tlnDest[i].GetRightR()))
                    return i + 1;
                if (FC.LEQ(ttBounds.Right, tlnDest[i].PositionR.X)) {
                    if (FC.LEQ(ttBounds.Left, tlnDest[i - 1].PositionR.X))
                        return i - 1;
                    return i;
                }
            }
            return i + 1;
        }
        private void MergeClusters1(TextCluster tcDest, TextCluster tcSrc)
        {
            foreach (TextLine tlnSrc in tcSrc) {
                foreach (TextToken ttSrc in tlnSrc) {
                    RectangleF rttSrc = ttSrc.GetBoundsR();
                    /* find the TextLine for whish intersection height is max */
                    float maxIntersectionHeight = float.MinValue;
                    int maxIntersectionHeightTextLineIndex = -1;
                    for (int i = 0; i < tcDest.Count; i++) {
                        RectangleF rtlnDest = tcDest[i].GetBoundsR();
                        float intersectionHeight = (float)FC.GetIntersection2(rtlnDest.Top, rtlnDest.Bottom, rttSrc.Top, rttSrc.Bottom);
                        float vertCoef = Math.Max(intersectionHeight / rtlnDest.Height, intersectionHeight / rttSrc.Height);
                        if (vertCoef > maxIntersectionHeight) {
                            maxIntersectionHeight = vertCoef;
                            maxIntersectionHeightTextLineIndex = i;
                        }
                    }
                    TextLine tlnDest = tcDest[maxIntersectionHeightTextLineIndex];
                    int ttInsertPos = FindTextTokenInsertPos(tlnDest, rttSrc);
                    ttSrc.Owner = tlnDest;
                    tlnDest.Insert(ttInsertPos, ttSrc);
                }
            }
        }

        /// <summary>
        /// Moves each source line's tokens into the destination line with the same baseline.
        /// tlnDest is dereferenced without a check, so callers first confirm a partner exists with
        /// AreAllLinesBaseLineMatch.
        /// </summary>
        private void MergeClusters2(RecognitionOptions options, TextCluster tcDest, TextCluster tcSrc)
        {
            float koefPrecision = options.KoefPrecision;

            foreach (TextLine tlnSrc in tcSrc) {
                TextLine tlnDest = FindLineWithSameBaseLine(tcDest, tlnSrc.BaseLineR, tlnSrc.BaseLineVR, tlnSrc.GetMaxFontSizeY(), koefPrecision);
                foreach (TextToken ttSrc in tlnSrc) {
                    int ttInsertPos = FindTextTokenInsertPos(tlnDest, ttSrc.GetBoundsR());
                    ttSrc.Owner = tlnDest;
                    tlnDest.Insert(ttInsertPos, ttSrc);
                }
            }
        }

        /// <summary>
        /// Absorbs any cluster whose bounds pass FC.Contains against tc1's bounds and whose largest
        /// font is smaller by more than the precision tolerance, merging its tokens into tc1. j is
        /// not advanced after a removal, and i is decremented when an earlier slot was removed, so
        /// tc1 keeps its index. tc1 is re-sorted once if anything was merged.
        /// </summary>
        private void ClustersMergingSmallFontSize(Comparer comparer)
        {
            float koefPrecision = comparer.Options.KoefPrecision;

            foreach (var layer in TextLayers) {
                for (int i = 0; i < layer.Clusters.Count; i++) {
                    TextCluster tc1 = layer.Clusters[i];
                    RectangleF tc1Bounds = tc1.GetBoundsR();
                    int j = 0;
                    bool merged = false;
                    while (j < layer.Clusters.Count) {
                        if (j != i) {
                            TextCluster tc2 = layer.Clusters[j];
                            RectangleF tc2Bounds = tc2.GetBoundsR();
                            if (FC.Contains(tc1Bounds, tc2Bounds)) {
                                float fontSizeLarger = tc1.GetMaxFontSizeY();
                                float fontSizeSmaller = tc2.GetMaxFontSizeY();
                                float fontSize = Math.Min(fontSizeLarger, fontSizeSmaller);
                                if (fontSizeLarger > fontSizeSmaller && Math.Abs(fontSizeLarger - fontSizeSmaller) > koefPrecision * fontSize) {
                                    // merge clustes
                                    MergeClusters1(tc1, tc2);
                                    layer.Clusters.RemoveAt(j);
                                    if (i > j)
                                        --i;
                                    merged = true;
                                    continue;
                                }
                            }
                        }
                        ++j;
                    }
                    if (merged)
                        tc1.Sort(comparer.CompareBaseLineYX_R);
                }
            }
        }

        /// <summary>
        /// Decides whether one of two clusters is a drop cap for the other. The larger-font cluster
        /// must be a single line. A line of the other cluster must have a baseline inside the drop
        /// cap's vertical extent, and the drop cap must start left of that line's first token. At
        /// least two consecutive such lines are needed.
        /// </summary>
        private bool IsDropCap(Comparer comparer, TextCluster tc1, TextCluster tc2, out TextCluster tcDropCap, out TextCluster tcMain, out int tcMainLineIndex)
        {
            tcMain = null;
            tcDropCap = null;
            tcMainLineIndex = -1;
            float koefPrecision = comparer.Options.KoefPrecision;
            float fs1 = tc1.GetMaxFontSizeY();
            float fs2 = tc2.GetMaxFontSizeY();
            // The size difference is compared with KoefPrecision itself, not scaled by a font
            // size.
            if (Math.Abs(fs1 - fs2) < koefPrecision)
                return false;
            if (fs1 > fs2) {
                tcDropCap = tc1;
                tcMain = tc2;
            }
            else {
                tcDropCap = tc2;
                tcMain = tc1;
            }
            if (tcDropCap.Count != 1)
                return false;
            RectangleF rDropCap = tcDropCap[0].GetBoundsR();
            bool Inside(float bl)
            {
                return !float.IsNaN(bl) && FC.GEQ(bl, rDropCap.Top) && FC.LEQ(bl, rDropCap.Bottom);
            }
            // Example: a drop cap spanning 100 to 130 with main baselines 110, 122 and 134 gives
            // tcMainLineIndex 0 and cx 2, so the result is true.
            tcMainLineIndex = 0;
            while (tcMainLineIndex < tcMain.Count) {
                TextLine tln = tcMain[tcMainLineIndex];
                if (Inside(tln.BaseLineR) || Inside(tln.BaseLineVR))
                    break;
                ++tcMainLineIndex;
            }
            if (tcMainLineIndex >= tcMain.Count)
                return false;
            if (!FC.L(rDropCap.Left, tcMain[tcMainLineIndex].First.PositionR.X))
                return false;
            int cx = 1;
            for (int i = tcMainLineIndex + 1; i < tcMain.Count; ++i) {
                TextLine tln = tcMain[i];
                if (!(Inside(tln.BaseLineR) || Inside(tln.BaseLineVR)))
                    break;
                ++cx;
            }
            if (cx > 1)
                return true;
            return false;
        }

        /// <summary>
        /// For each pair of clusters whose bounds intersect, first tries a drop-cap merge, then a
        /// line-by-line merge when every line of tc2 has a baseline partner in tc1. After each
        /// merge tc1's bounds are refreshed and the scan continues.
        /// </summary>
        private void ClustersMergingLargeFontSize(Comparer comparer)
        {
            foreach (var layer in TextLayers) {
                for (int i = 0; i < layer.Clusters.Count; i++) {
                    TextCluster tc1 = layer.Clusters[i];
                    RectangleF tc1Bounds = tc1.GetBoundsR();
                    int j = 0;
                    bool merged = false;
                    while (j < layer.Clusters.Count) {
                        if (j != i) {
                            TextCluster tc2 = layer.Clusters[j];
                            RectangleF tc2Bounds = tc2.GetBoundsR();
                            if (tc1Bounds.AreIntersect(tc2Bounds)) {
                                if (IsDropCap(comparer, tc1, tc2, out var tcDropCap, out var tcMain, out var tcMainLineIndex)) {
                                    TextLine tlnDropCap = tcDropCap[0];
                                    TextLine tlnMain = tcMain[tcMainLineIndex];
                                    var rtlnMain = tlnMain.GetBoundsR();
                                    var rotM = Matrix3x2.CreateRotation(layer.RotationAngle);
                                    // Each drop-cap token is placed on the matched line's bottom
                                    // edge, with a top distance equal to the line height, so it
                                    // fits the line band. Its device Position is recovered by
                                    // rotating back by the layer angle, the inverse of revHM. The
                                    // tokens go in at the front in their own order.
                                    for (int k = 0; k < tlnDropCap.Count; k++) {
                                        TextToken ttSrc = tlnDropCap[k];
                                        ttSrc.PositionR = new PointF(ttSrc.PositionR.X, rtlnMain.Bottom);
                                        ttSrc.ToTopEdgeR = rtlnMain.Height;
                                        ttSrc.ToBottomEdgeR = 0;
                                        ttSrc.Position = rotM.Transform(ttSrc.PositionR);
                                        ttSrc.Owner = tlnMain;
                                        tlnMain.Insert(k, ttSrc);
                                    }
                                    // When tc1 was the main cluster, tc2 is dropped and the scan
                                    // goes on. Otherwise tc1 itself was the drop cap: it is
                                    // removed, and i is decremented so the for loop's increment
                                    // revisits this slot.
                                    if (tc1 == tcMain) {
                                        tc1Bounds = tc1.GetBoundsR();
                                        layer.Clusters.RemoveAt(j);
                                        if (i > j)
                                            --i;
                                        merged = true;
                                        continue;
                                    }
                                    layer.Clusters.RemoveAt(i);
                                    --i;
                                    merged = true;
                                    break;
                                }
                                if (AreAllLinesBaseLineMatch(comparer.Options, tc1, tc2)) {
                                    MergeClusters2(comparer.Options, tc1, tc2);
                                    tc1Bounds = tc1.GetBoundsR();
                                    layer.Clusters.RemoveAt(j);
                                    if (i > j)
                                        --i;
                                    merged = true;
                                    continue;
                                }
                            }
                        }
                        ++j;
                    }
                    if (merged)
                        tc1.Sort(comparer.CompareBaseLineYX_R);
                }
            }
        }

        /// <summary>
        /// Inserts a virtual space at the end of a token when the gap to the next token in the same
        /// line exceeds KoefSpacing times the larger font width; the space's width is the gap.
        /// Example: font 10 and a factor of 0.25 give a threshold of 2.5, so a gap of 4 adds a
        /// space 4 wide. This runs last, so gaps are measured in the final line order.
        /// </summary>
        private void AddSpaces(RecognitionOptions options)
        {
            float k = options.KoefSpacing;
            foreach (var layer in TextLayers) {
                foreach (var tc in layer.Clusters) {
                    foreach (var tln in tc) {
                        for (int i = 0, count = tln.Count - 1; i < count; i++) {
                            var tt1 = tln[i];
                            var tt2 = tln[i + 1];

                            float dist = tt2.PositionR.X - tt1.GetRightR();
                            if (dist > k * Math.Max(tt1.Attrs.FontSizeX, tt2.Attrs.FontSizeX)) {
                                TextTokenItem tti = new TextTokenItem();
                                tti.DimensionR = dist;
                                tti.CharInfo = VirtualSpace;
                                tt1.Add(tti);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits clusters of three or more lines at the first line that looks like a paragraph
        /// start. A window of six lines slides over i from 1 to Count - 2, and lines outside the
        /// cluster become TextLineInfo.Empty. Only the first split point per cluster is taken here;
        /// the inserted remainder is examined next and can be split again.
        /// </summary>
        private void SplitClustersIntoParagraphs(Comparer comparer)
        {
            float koefPrecision = comparer.Options.KoefPrecision;

            foreach (var layer in TextLayers) {
                int i1 = 0;
                while (i1 < layer.Clusters.Count) {
                    TextCluster tc1 = layer.Clusters[i1];
                    if (tc1.Count < 3) {
                        ++i1;
                        continue;
                    }
                    int splitClusteretPos = -1;
                    {
                        int i = 1;

                        TextLineInfo GetTextLineInfo(int indexDelta)
                        {
                            int pos = i + indexDelta;
                            if (pos < 0 || pos >= tc1.Count)
                                return TextLineInfo.Empty;
                            return new TextLineInfo(tc1[pos]);
                        }
                        while (i < tc1.Count - 1) {
                            // Window names by offset from i: tlnM2 is line i-3, tlnM1 is i-2, tln1
                            // is i-1, tln2 is i, tln3 is i+1 and tlnP2 is i+2.
                            TextLineInfo tlnM2 = GetTextLineInfo(-3);
                            TextLineInfo tlnM1 = GetTextLineInfo(-2);
                            TextLineInfo tln1 = GetTextLineInfo(-1);
                            TextLineInfo tln2 = GetTextLineInfo(0);
                            TextLineInfo tln3 = GetTextLineInfo(1);
                            TextLineInfo tlnP2 = GetTextLineInfo(2);
                            // Right-edge rule: line i-1 ends apart from lines i-2 and i+1, line
                            // i+1 reaches further right, while lines i-3/i-2 and i/i+1 align on
                            // the right. The cluster is then split before line i.
                            if (!MatchRight(ref tlnM1, ref tln1, koefPrecision) &&
                                !MatchRight(ref tln1, ref tln3, koefPrecision) &&
                                 RightToLeft(ref tln1, ref tln3, koefPrecision) &&
                                 MatchRight(ref tlnM2, ref tlnM1, koefPrecision) &&
                                 MatchRight(ref tln2, ref tln3, koefPrecision)) {
                                splitClusteretPos = i;
                                break;
                            }
                            // Left-edge rule: line i starts apart from lines i-1 and i+1 and to
                            // the right of i+1, while lines i-2/i-1 and i+1/i+2 align on the left.
                            // This indented line i starts the new cluster.
                            if (!MatchLeft(ref tln1, ref tln2, koefPrecision) &&
                                !MatchLeft(ref tln2, ref tln3, koefPrecision) &&
                                 LeftToRight(ref tln2, ref tln3, koefPrecision) &&
                                 MatchLeft(ref tlnM1, ref tln1, koefPrecision) &&
                                 MatchLeft(ref tln3, ref tlnP2, koefPrecision)) {
                                splitClusteretPos = i;
                                break;
                            }
                            ++i;
                        }
                    }
                    if (splitClusteretPos != -1) {
                        TextCluster row2 = SplitCluster(tc1, splitClusteretPos);
                        layer.Clusters.Insert(i1 + 1, row2);
                    }
                    ++i1;
                }
            }
        }

        #region ToUnicode

        /// <summary>
        /// Tests three code-point ranges; IsRightToLeft treats all of them as right-to-left.
        /// </summary>
        private static bool IsArabicChar(char ch)
        {
            if ((ch >= '\u0600' && ch <= '\u06FF') || // '\U0000061f' ؟

                (ch >= '\uFB50' && ch <= '\uFDFF') ||
                (ch >= '\uFE70' && ch <= '\uFEFE'))
                return true;
            return false;
        }

        private static bool IsRightToLeft(char ch) 
        {
            if (ch >= '\u0590' && ch <= '\u05FF')  // Hebrew
                return true;
            if (IsArabicChar(ch))
                return true;
            return false; 
        }

        /// <summary>
        /// Missing or empty character text becomes c_UnknownChar, so every item adds at least one
        /// character to the map text.
        /// </summary>
        private string GetText(TextTokenItem tti)
        {
            if (tti.CharInfo != null && !string.IsNullOrEmpty(tti.CharInfo.Text))
                return tti.CharInfo.Text;
            return c_UnknownChar;
        }

        /// <summary>
        /// A string counts as right-to-left when any single character does.
        /// </summary>
        private bool IsRightToLeft(string text)
        {
            for (int i = 0; i < text.Length; ++i) {
                if (IsRightToLeft(text[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when no character is outside whitespace, punctuation and separators, which
        /// includes the empty string.
        /// </summary>
        private bool IsDelimiterOrWhiteSpace(string text)
        {
            for (int i = 0; i < text.Length; ++i) {
                char ch = text[i];
                if (!(char.IsWhiteSpace(ch) || char.IsPunctuation(ch) || char.IsSeparator(ch)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reverses, in place, each run of right-to-left entries. Delimiters between RTL entries
        /// stay in the run, while delimiters after the run's last RTL entry stay outside unless the
        /// list ends there. Example: [A, r1, r2, ",", r3, "!", B] becomes [A, r3, ",", r2, r1, "!",
        /// B]. Entries are swapped whole, so a multi-character entry keeps its inner order.
        /// </summary>
        public void ReorderRTL(List<Tuple<TextMapChar, string>> chars)
        {
            int i = 0;
            while (i < chars.Count && !IsRightToLeft(chars[i].Item2))
                ++i;
            if (i >= chars.Count)
                return;
            while (i < chars.Count) {
                int i1, i2;
                i1 = i2 = i;
                while (i < chars.Count && IsRightToLeft(chars[i].Item2)) {
                    while (i < chars.Count && IsRightToLeft(chars[i].Item2))
                        ++i;
                    i2 = i;
                    while (i < chars.Count && IsDelimiterOrWhiteSpace(chars[i].Item2))
                        ++i;
                }
                // When the scan reached the end, trailing delimiters are taken into the reversed
                // run.
                if (i >= chars.Count)
                    i2 = i;
                if (i2 - i1 > 1) {
                    for (int j = i2 - 1; i1 < j; ++i1, --j) {
                        var tmp = chars[i1];
                        chars[i1] = chars[j];
                        chars[j] = tmp;
                    }
                }
                while (i < chars.Count && !IsRightToLeft(chars[i].Item2))
                    ++i;
            }
        }

        #endregion

        /// <summary>
        /// Runs the stages in their required order. Tokens are first sorted by baseline and X,
        /// because RemoveIntersectingTokens and Tokenization work on this order. After each stage
        /// the callback receives the map, whose layers then hold that stage's Tokens, Lines or
        /// Clusters.
        /// </summary>
        private void Build(RecognitionOptions options)
        {
            Comparer comparer = new Comparer(options);
            foreach (var layer in TextLayers) {
                layer.Tokens.Sort(comparer.CompareBaseLineYX_R);
            }
            RemoveIntersectingTokens(options);
            options.Callback?.Stage1Finished(this);

            Tokenization(options);
            options.Callback?.Stage2Finished(this);

            Linearization(comparer);
            options.Callback?.Stage3Finished(this);

            Clustering(comparer);
            options.Callback?.Stage4Finished(this);

            InterlineChangeDetection(options);
            options.Callback?.Stage5Finished(this);

            ClustersMergingSmallFontSize(comparer);
            options.Callback?.Stage6Finished(this);

            SplitClustersIntoParagraphs(comparer);
            options.Callback?.Stage7Finished(this);

            AddSpaces(options);
            options.Callback?.Stage8Finished(this);
        }

        /// <summary>
        /// Copies the map by cloning each layer into a new RecognitionMap, which gets its own
        /// VirtualSpace instance.
        /// </summary>
        public RecognitionMap Clone()
        {
            RecognitionMap map = new RecognitionMap();
            foreach (TextLayer layer in TextLayers) {
                map.TextLayers.Add(layer.Clone());
            }
            return map;
        }

        /// <summary>
        /// Fills the map from a page and then runs the stages. A page without a content stream
        /// returns before Build(options), leaving TextLayers empty. With ignoreErrors, an exception
        /// from the content-stream walk is swallowed, and the tokens collected so far still go
        /// through the stages.
        /// </summary>
        public void Build(Page page, RecognitionOptions options, float dpiX, float dpiY, bool ignoreErrors)
        {
            using (var stream = page.GetStream()) {
                if (stream == null)
                    return;
                ContentStreamReader rdr = new ContentStreamReader(page.Doc, stream, false, page.ResourceDictionary);
                // Tokens are gathered in device space for the given resolution, and pageBounds
                // spans the render size at the same resolution.
                Matrix3x2 u2dmx = page.GetUserToDeviceMatrix(dpiX, dpiY, false);
                SizeF rsize = page.GetRenderSize(dpiX, dpiY);
                RectangleF pageBounds = new RectangleF(0, 0, rsize.Width, rsize.Height);
                var builder = new Builder(rdr, u2dmx, page.ResourceDictionary, this, pageBounds);
                try {
                    builder.Do();
                } catch (Exception ex) {
                    if (!ignoreErrors)
                        throw ex;
                }
            }
            Build(options);
        }

        /// <summary>
        /// Text used for characters whose CharInfo has no text.
        /// </summary>
        public const string c_UnknownChar = "?";

        /// <summary>
        /// One CharInfo instance shared by every space AddSpaces inserts into this map.
        /// </summary>
        private readonly CharInfo VirtualSpace = new CharInfo { Text = " " };

        public readonly List<TextLayer> TextLayers = new List<TextLayer>();
        /// <summary>
        /// Largest angle difference at which a block joins an existing layer in ProcessTextBlock.
        /// </summary>
        private const float c_AngleCompareProcision = 0.008726646f;

        /// <summary>
        /// Flattens all clusters into a Map. Each cluster becomes a Paragraph, with paragraphs
        /// separated by CR LF and lines by a single space; TextIndex and TextLength are offsets
        /// into the final Text. Map layers are shared by clusters with exactly equal rotation
        /// angles, since the angle is the dictionary key.
        /// </summary>
        public Map BuildTextMap()
        {
            List<TextCluster> pp = new List<TextCluster>();
            foreach (TextLayer layer in TextLayers) {
                pp.AddRange(layer.Clusters);
            }
            pp.Sort((x, y) =>
            {
                // Clusters follow content-stream order first. Clusters from the same earliest
                // operator fall back to top, then left, with tops considered equal by FC.EQ.
                int signOp = Math.Sign(x.GetMinOperatorIndex() - y.GetMinOperatorIndex());
                if (signOp != 0)
                    return signOp;
                RectangleF xBounds = x.GetBounds();
                RectangleF yBounds = y.GetBounds();
                float dy = xBounds.Top - yBounds.Top;
                if (FC.EQ(dy, 0))
                    return Math.Sign(xBounds.Left - yBounds.Left);
                return Math.Sign(dy);
            });

            Map map = new Map();
            Dictionary<float, TextMap.Layer> layerDict = new Dictionary<float, TextMap.Layer>();
            StringBuilder sb = new StringBuilder();
            List<Tuple<TextMapChar, string>> chars = new List<Tuple<TextMapChar, string>>();
            for (int i1 = 0; i1 < pp.Count; i1++) {
                TextCluster tc = pp[i1];
                if (i1 > 0)
                    sb.Append("\r\n");
                Paragraph paragraph = new Paragraph();
                map.Paragraphs.Add(paragraph);
                paragraph.Map = map;
                paragraph.TextIndex = sb.Length;
                TextMap.Layer layer;
                if (!layerDict.TryGetValue(tc.Owner.RotationAngle, out layer)) {
                    layer = new TextMap.Layer(tc.Owner.RotationAngle);
                    layerDict.Add(tc.Owner.RotationAngle, layer);
                }
                paragraph.Layer = layer;

                for (int i2 = 0; i2 < tc.Count; ++i2) {
                    TextLine line = tc[i2];
                    if (i2 > 0)
                        sb.Append(" ");
                    TextMap.Line textLine = new TextMap.Line();
                    textLine.Paragraph = paragraph;
                    textLine.TextIndex = sb.Length;
                    textLine.Position = line.First.Position;
                    textLine.PositionR = line.First.PositionR;
                    // The line keeps the largest-magnitude top and bottom distances of its tokens,
                    // and NaN marks "none seen yet".
                    textLine.ToTopEdgeR = float.NaN;
                    textLine.ToBottomEdgeR = float.NaN;
                    textLine.WidthR = 0;

                    // right tracks where the last emitted character ends. The gap before each
                    // following token is added to the previous character's width and to the line
                    // width, so the widths span the whole line. Example: a token ending at 120
                    // followed by one at 125 widens the last character by 5.
                    float right = line.First.PositionR.X;
                    chars.Clear();
                    foreach (TextToken tt in line) {
                        if (float.IsNaN(textLine.ToTopEdgeR) || Math.Abs(textLine.ToTopEdgeR) < Math.Abs(tt.ToTopEdgeR))
                            textLine.ToTopEdgeR = tt.ToTopEdgeR;
                        if (float.IsNaN(textLine.ToBottomEdgeR) || Math.Abs(textLine.ToBottomEdgeR) < Math.Abs(tt.ToBottomEdgeR))
                            textLine.ToBottomEdgeR = tt.ToBottomEdgeR;
                        if (chars.Count > 0) {
                            float delta = tt.PositionR.X - right;
                            chars[chars.Count - 1].Item1.WidthR += delta;
                            textLine.WidthR += delta;
                            right += delta;
                        }

                        foreach (TextTokenItem tti in tt) {
                            TextMapChar mapChar = new TextMapChar();
                            mapChar.WidthR = tti.DimensionR;
                            right += mapChar.WidthR;
                            textLine.WidthR += mapChar.WidthR;
                            chars.Add(new Tuple<TextMapChar, string>(mapChar, GetText(tti)));
                        }
                    }

                    // Reordering happens before indices are assigned, so Index follows the visual
                    // reordering, and each width travels with its character.
                    ReorderRTL(chars);
                    foreach (var tuple in chars) {
                        tuple.Item1.Index = sb.Length;
                        tuple.Item1.Length = tuple.Item2.Length;
                        textLine.Add(tuple.Item1);
                        sb.Append(tuple.Item2);
                    }
                    textLine.TextLength = sb.Length - textLine.TextIndex;
                    map.Add(textLine);
                    paragraph.Add(textLine);
                }
                paragraph.TextLength = sb.Length - paragraph.TextIndex;
            }
            map.Text = sb.ToString();
            return map;
        }

        /// <summary>
        /// A missing neighbour counts as a match. Otherwise the right edges must lie within
        /// koefPrecision times the smaller font height.
        /// </summary>
        private static bool MatchRight(ref TextLineInfo tln1, ref TextLineInfo tln2, float koefPrecision)
        {
            if (tln1.Line == null || tln2.Line == null)
                return true;
            float fontSize = Math.Min(tln1.FontSize, tln2.FontSize);
            return Math.Abs(tln1.RightR - tln2.RightR) < koefPrecision * fontSize;
        }

        /// <summary>
        /// No first line gives false and no second line gives true. Otherwise the second line's
        /// right edge must extend past the first's by the tolerance. Example: 200 against 180 with
        /// font 10 and a factor of 0.2 gives 20 &gt; 2, so the result is true.
        /// </summary>
        private static bool RightToLeft(ref TextLineInfo tln1, ref TextLineInfo tln2, float koefPrecision)
        {
            if (tln1.Line == null)
                return false;
            if (tln2.Line == null)
                return true;
            float fontSize = Math.Min(tln1.FontSize, tln2.FontSize);
            return tln2.RightR - tln1.RightR > koefPrecision * fontSize;
        }

        /// <summary>
        /// A missing neighbour counts as a match. Otherwise the left edges must lie within
        /// koefPrecision times the smaller font height.
        /// </summary>
        private static bool MatchLeft(ref TextLineInfo tln1, ref TextLineInfo tln2, float koefPrecision)
        {
            if (tln1.Line == null || tln2.Line == null)
                return true;
            float fontSize = Math.Min(tln1.FontSize, tln2.FontSize);
            return Math.Abs(tln1.LeftR - tln2.LeftR) < koefPrecision * fontSize;
        }

        /// <summary>
        /// No first line gives false and no second line gives true. Otherwise the first line must
        /// start to the right of the second by more than the tolerance, as an indented line does.
        /// </summary>
        private static bool LeftToRight(ref TextLineInfo tln1, ref TextLineInfo tln2, float koefPrecision)
        {
            if (tln1.Line == null)
                return false;
            if (tln2.Line == null)
                return true;
            float fontSize = Math.Min(tln1.FontSize, tln2.FontSize);
            return  tln1.LeftR - tln2.LeftR > koefPrecision * fontSize;
        }
    }
}
