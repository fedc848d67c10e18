using GrapeCity.Documents.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using Pen = GrapeCity.Documents.Drawing.Pen;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// グラフィックパス
    /// </summary>
    internal class GraphicsPath
    {
        // コンストラクタ

        /// <summary>
        /// 線の集合を指定して<see cref="GraphicsPath"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public GraphicsPath(params IFigure[] figures)
        {
            // Rejects a null array; null elements are rejected below so every later pass can call
            // figure members without checks.
            if (figures == null)
            {
                throw new ArgumentNullException("figures");
            }
            for (int i = 0; i < figures.Length; i++)
            {
                if (figures[i] == null)
                {
                    // The parameter name carries the index, e.g. "figures[2]", so the caller can
                    // see which element was null.
                    throw new ArgumentNullException(string.Format("{0}[{1}]", "figures", i));
                }
            }
            // The array is stored as given, not copied, so later changes to its elements by the
            // caller show through this path.
            _figures = figures;
        }
        /// <summary>
        /// 塗りつぶしモードと線の集合を指定して<see cref="GraphicsPath"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public GraphicsPath(FillMode fillMode, params IFigure[] figures)
        {
            if (figures == null)
            {
                throw new ArgumentNullException("figures");
            }
            for (int i = 0; i < figures.Length; i++)
            {
                if (figures[i] == null)
                {
                    throw new ArgumentNullException(string.Format("{0}[{1}]", "figures", i));
                }
            }
            _figures = figures;
            // The other constructor leaves the fill mode at its default value.
            _fillMode = fillMode;
        }

        // データ

        private readonly IFigure[] _figures;
        private readonly FillMode _fillMode;

        /// <summary>
        /// 線図形の一覧を取得します。
        /// </summary>
        public IFigure[] Figures { get { return _figures; } }
        /// <summary>
        /// パスの境界ボックスを取得します。
        /// </summary>
        public RectangleF GetBounds(Matrix3x2 worldTransform)
        {
            // Starts from inverted extremes so the first figure always replaces them; with no
            // figures the test below fails and Empty is returned.
            float minX = float.MaxValue, maxX = float.MinValue;
            float minY = float.MaxValue, maxY = float.MinValue;
            foreach (IFigure figure in _figures)
            {
                // Flatten must run before the Transformed* bounds are read, because those bounds
                // reflect the transform passed here.
                figure.Flatten(worldTransform);
                minX = Math.Min(minX, figure.TransformedMinX);
                maxX = Math.Max(maxX, figure.TransformedMaxX);
                minY = Math.Min(minY, figure.TransformedMinY);
                maxY = Math.Max(maxY, figure.TransformedMaxY);
            }
            // A path that is a single point or a horizontal or vertical line gives zero width or
            // height and is reported as Empty, not as a degenerate rectangle.
            if (minX < maxX && minY < maxY)
            {
                return RectangleF.FromLTRB(minX, minY, maxX, maxY);
            }
            return RectangleF.Empty;
        }
        /// <summary>
        /// 塗りつぶしのモードを取得します。
        /// </summary>
        public FillMode FillMode { get { return _fillMode; } }

        /// <summary>
        /// This GraphicsPath object's clone is returned.
        /// </summary>
        public GraphicsPath Clone()
        {
            var figures1 = _figures;
            var figures2 = new IFigure[figures1.Length];
            for (int i = 0; i < figures1.Length; i++)
            {
                // Each figure is cloned so that changing the copy's transforms leaves this path
                // untouched.
                figures2[i] = figures1[i].Clone();
            }
            return new GraphicsPath(_fillMode, figures2);
        }

        /// <summary>
        /// Returns GraphicsPath with the specified world transform applied.
        /// </summary>
        public GraphicsPath TransformPath(Matrix3x2 worldTransform)
        {
            var figures1 = _figures;
            var figures2 = new IFigure[figures1.Length];
            for (int i = 0; i < figures1.Length; i++)
            {
                // The figure is cloned before its transform is changed, so the source path keeps
                // its own transform.
                var figure = figures1[i].Clone();
                // The world transform is applied after any transform the figure already has.
                figure.Transform *= worldTransform;
                figures2[i] = figure;
            }
            return new GraphicsPath(_fillMode, figures2);
        }

        /// <summary>
        /// Creates a new GraphicsPath with the contour defined by the pen.
        /// </summary>
        public GraphicsPath Widen(Pen pen)
        {
            return Widen(pen, Matrix3x2.Identity, Matrix3x2.Identity);
        }

        /// <summary>
        /// Creates a new GraphicsPath wit the contour defined by the pen,
        /// and with an optional pre-transform and post-transform applied.
        /// </summary>
        /// <param name="pen">pen to widen with</param>
        /// <param name="transformBefore">transform to apply before widening</param>
        /// <param name="transformAfter">transform to apply after widening</param>
        public GraphicsPath Widen(Pen pen, Matrix3x2 transformBefore, Matrix3x2 transformAfter)
        {
            float width = pen.Width;
            // Pens thinner than 1e-4 give an empty path with no figures instead of a zero-width
            // outline.
            if (width < 1e-4f)
            {
                return new GraphicsPath();
            }
            // lines with less than 1pt width are widened with larger width and scale is applied afterwards
            Matrix3x2 scaleAfter = Matrix3x2.Identity;
            bool scaled = false;
            // Example: a width of 0.25 widens the path scaled by 4 with a 1-unit pen, then scales
            // the result by 0.25. The 1-unit pen keeps the point-merging thresholds in absolute
            // units meaningful.
            if (width < 1f)
            {
                scaleAfter = Matrix3x2.CreateScale(width);
                transformBefore *= Matrix3x2.CreateScale(1 / width);
                // Only the width changes. Cap, join, miter limit and dash settings are copied so
                // the thin stroke looks the same after scaling.
                pen = new Pen(1)
                {
                    LineCap = pen.LineCap,
                    LineJoin = pen.LineJoin,
                    MiterLimit = pen.MiterLimit,
                    DashOffset = pen.DashOffset,
                    DashStyle = pen.DashStyle,
                    DashPattern = pen.DashPattern,
                };
                scaled = true;
            }

            // process all figures
            var figures = _figures;
            int maxCount = 0;
            for (int i = 0; i < figures.Length; i++)
            {
                var figure = figures[i];
                // Flatten runs for every figure here, so TransformedPoints is ready in the loop
                // below. Closed figures may produce two contours, left and right.
                if (figure.Flatten(transformBefore) && figure.Closed)
                {
                    maxCount += 2;
                }
                else
                {
                    ++maxCount;
                }
            }
            var dp = GetPattern(pen);
            List<PointF> dps = null;
            if (dp != null)
            {
                dps = new List<PointF>(50);
                // Dashes split each figure into many contours, so the capacity estimate is raised
                // tenfold. It is only a starting size.
                maxCount *= 10;
            }
            var pb = new PathBuilder(maxCount, false);
            var leftLines = new List<LineF>(50);
            var rightLines = new List<LineF>(50);
            for (int k = 0; k < figures.Length; k++)
            {
                var figure = figures[k];
                PointF[] points = figure.TransformedPoints;
                // A figure with a single point can only show as a cap-shaped dot.
                if (points.Length == 1)
                {
                    AddPointOutline(pb, points[0], pen);
                    continue;
                }

                // A closed figure with no intersections is treated as open here and gets a single
                // outline with caps.
                bool closed = figure.Closed && figure.MaxIntersections > 0;
                if (dp != null)
                {
                    float patRest = GetPatternStart(dp, pen.DashOffset, out int patIndex, out bool patOn);
                    // when the first dash covers the whole figure, it is drawn solid
                    if (!patOn || CheckDashView(points, closed, patRest))
                    {
                        AddDashedOutline(pb, points, pen, leftLines, rightLines, dps, closed, dp, patRest, patIndex, patOn);
                        continue;
                    }
                }

                if (!closed)
                {
                    AddSingleOutline(pb, points, pen, leftLines, rightLines);
                    continue;
                }

                AddDoubleOutline(pb, points, pen, leftLines, rightLines);
            }

            if (scaled)
            {
                // The scale that undoes the thin-pen enlargement is applied before the caller's own
                // post-transform.
                transformAfter = scaleAfter * transformAfter;
            }
            // Winding fill is required so that overlapping pieces of the outline, such as joins
            // and dash caps, fill instead of cancelling out.
            return pb.ToPath(FillMode.Winding, transformAfter);
        }

        private static void AddPointOutline(PathBuilder pb, PointF point, Pen pen)
        {
            float width = pen.Width;
            float half = width / 2;
            switch (pen.LineCap)
            {
                case PenLineCap.Round:
                    pb.AddFigure(new EllipticFigure(point.X - half, point.Y - half, width, width));
                    break;
                case PenLineCap.Square:
                    pb.AddFigure(new RectangularFigure(point.X - half, point.Y - half, width, width));
                    break;
                // A flat cap on a single point has no area, so nothing is added.
                default:
                    break;
            }
        }

        /// <summary>
        /// Pattern lengths are in multiples of the pen width; AddDashedOutline multiplies them by
        /// it. A zero entry is a dot that is visible only through its caps.
        /// </summary>
        private static readonly float[] DashPattern = new[] { 2f };
        private static readonly float[] DotPattern = new[] { 0f, 2f };
        private static readonly float[] DashDotPattern = new[] { 2f, 2f, 0f, 2f };
        private static readonly float[] DashDotDotPattern = new[] { 2f, 2f, 0f, 2f, 0f, 2f };

        /// <summary>
        /// Returns the dash pattern, or null if there is no dash effect.
        /// </summary>
        private static float[] GetPattern(Pen pen)
        {
            var pattern = pen.DashPattern;
            if (pattern == null || pattern.Length == 0)
            {
                switch (pen.DashStyle)
                {
                    case DashStyle.Dash: return DashPattern;
                    case DashStyle.Dot: return DotPattern;
                    case DashStyle.DashDot: return DashDotPattern;
                    case DashStyle.DashDotDot: return DashDotDotPattern;
                    default: break;
                }
            }
            else
            {
                for (int i = 0; i < pattern.Length; i++)
                {
                    // A custom pattern whose entries are all below 1e-4 counts as no dashing, so
                    // the stroke is drawn solid.
                    if (pattern[i] >= 1e-4f)
                    {
                        return pattern;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks if there is anything visible after the normalized distance v.
        /// The points must already be transformed to the drawing space.
        /// </summary>
        private static bool CheckDashView(PointF[] points, bool closed, float v)
        {
            PointF prev = points[0];
            if (closed)
            {
                // For a closed figure the closing segment from the last point back to the first is
                // counted first.
                v -= U.Length(points[points.Length - 1], prev);
                if (v < 0) return true;
            }
            for (int i = 1; i < points.Length; i++)
            {
                var curr = points[i];
                v -= U.Length(curr.X - prev.X, curr.Y - prev.Y);
                // A negative remainder means the figure is longer than distance v, so the pattern
                // changes within it.
                if (v < 0) return true;
                prev = curr;
            }
            return false;
        }

        /// <summary>
        /// Interpret dash pattern according to the offset.
        /// </summary>
        private static float GetPatternStart(float[] pattern, float dashOffset, out int index, out bool isOn)
        {
            int n = pattern.Length;
            var v = Math.Abs(dashOffset);
            // An offset that is close to zero, or 1000 or more, is ignored and the pattern starts
            // at its first dash.
            if (v < 1e-4f || v >= 1e3f)
            {
                index = 0;
                isOn = true;
                return pattern[0];
            }

            // A positive offset steps forward through the entries, switching on and off at each
            // one, until the offset falls inside an entry. It returns the part of that entry that
            // is left. Example: {2,2} with offset 3 gives index 1, off, and 1 left.
            if (dashOffset > 0)
            {
                index = 0;
                isOn = true;
                do
                {
                    var n1 = pattern[index];
                    if (n1 > dashOffset)
                    {
                        return n1 - dashOffset;
                    }
                    dashOffset -= n1;
                    index = (index + 1) % n;
                    isOn = !isOn;
                }
                while (dashOffset > 0);
            }
            else
            {
                // A negative offset steps backward from the last entry, which is an off entry only
                // when the pattern has an even length. The loop exits only by returning.
                dashOffset = -dashOffset;
                index = n - 1;
                isOn = false;
                for (; ; )
                {
                    var n1 = pattern[index];
                    if (n1 >= dashOffset)
                    {
                        return dashOffset;
                    }
                    dashOffset -= n1;
                    index = (index + n - 1) % n;
                    isOn = !isOn;
                }
            }
            return pattern[index];
        }


        private static void AddDashedOutline(
            PathBuilder pb, PointF[] points, Pen pen, List<LineF> lines1, List<LineF> lines2, 
            List<PointF> dashPoints, bool closed, float[] pattern, float patRest, int patIndex, bool patOn)
        {
            PointF c1 = points[0];
            float width = pen.Width;
            int patCount = pattern.Length;
            // The remaining pattern length changes here from pen-width units to drawing units.
            patRest *= width;
            // With round or square caps, even a zero-length dash has an outline, so dots are
            // drawn.
            bool cap = pen.LineCap != PenLineCap.Flat; // special case where even very short dash segments will have an outline
            bool moveTo = true;
            // With flat caps, a dash shorter than about 0.1 units is skipped because it would have
            // no visible area.
            if (patOn && (patRest >= 0.0999f || cap))
            {
                dashPoints.Add(c1);
                moveTo = false;
            }
            int N = points.Length;
            int cycle = N;
            if (closed)
            {
                // A closed figure takes one more step to walk the segment from the last point back
                // to points[0].
                cycle++;
            }
            for (int i = 1; i < cycle; i++)
            {
                var c2 = i < N ? points[i] : points[0];
                float currX = c1.X, currY = c1.Y;
                float dx = c2.X - currX, dy = c2.Y - currY;
                float len = U.Length(dx, dy);
                float patStart = patRest;
                // Walks every pattern boundary that falls on this segment. When the segment ends,
                // the leftover length carries over to the next one.
                for (; patStart <= len; patStart += patRest)
                {
                    var pos = patStart / len;
                    c1 = new PointF(dx * pos + currX, dy * pos + currY);
                    if (!moveTo)
                    {
                        // If every point of the dash merges into its start point, a short segment
                        // of about 0.1 long is made around the dash midpoint along the current
                        // direction, so the cap or dot still shows.
                        if (!AddLastPoint(dashPoints, c1))
                        {
                            // force a view unconditionally
                            pos = 0.04995f / len;
                            var mid = dashPoints[0];
                            mid.X = (c1.X + mid.X) / 2; mid.Y = (c1.Y + mid.Y) / 2;
                            dashPoints.Clear();
                            dashPoints.Add(new PointF(mid.X - dx * pos, mid.Y - dy * pos));
                            dashPoints.Add(new PointF(mid.X + dx * pos, mid.Y + dy * pos));
                        }
                        // This overload clears dashPoints, so the next dash starts empty.
                        AddSingleOutline(pb, dashPoints, pen, lines1, lines2);
                    }
                    patOn = !patOn;
                    patIndex = (patIndex + 1) % patCount;
                    patRest = pattern[patIndex] * width;
                    moveTo = true;
                    if (patOn && (patRest >= 0.0999f || cap))
                    {
                        dashPoints.Add(c1);
                        moveTo = false;
                    }
                }
                // The part of the current entry that is not used up carries over to the next
                // segment.
                patRest = patStart - len;
                if (!moveTo)
                {
                    AddLastPoint(dashPoints, c2);
                }
                c1 = c2;
            }
            // A dash still open at the end of the figure is closed off. A dash made of one point
            // only is dropped.
            if (!moveTo && dashPoints.Count > 1)
            {
                AddSingleOutline(pb, dashPoints, pen, lines1, lines2);
            }
            else
            {
                dashPoints.Clear();
            }
        }

        /// <summary>
        /// Replace points in dashPoints that are similar to pt to reduce number of points.
        /// </summary>
        private static bool AddLastPoint(List<PointF> dashPoints, PointF pt)
        {
            // Trailing points that are too close to pt are removed, so that no near-zero segments
            // give an undefined direction in widening. Index 0 is never removed.
            int i = dashPoints.Count - 1;
            for (; i > 0; --i)
            {
                if (!U.TooClose(dashPoints[i], pt))
                {
                    break;
                }
                dashPoints.RemoveAt(i);
            }
            if (i == 0 && U.TooClose(dashPoints[0], pt))
            {
                // Returns false when pt also merges with the first point. The dash then has no
                // length and the caller makes a minimal one.
                return false;
            }
            dashPoints.Add(pt);
            return true;
        }

        /// <summary>
        /// Widens the polyline.
        /// </summary>
        private static void AddSingleOutline(
            PathBuilder pb, PointF[] points, Pen pen, List<LineF> lines1, List<LineF> lines2)
        {
            lines1.Clear();
            lines2.Clear();
            var c1 = points[0];
            float x = c1.X, y = c1.Y;
            float width = pen.Width / 2; // half width, preferably
            for (int i = 1; i < points.Length; i++)
            {
                var c2 = points[i];
                float x2 = c2.X, y2 = c2.Y;
                float dx = x2 - x;
                float dy = y2 - y;
                // The segment direction is scaled to half the pen width. Rotated, it gives the
                // perpendicular offsets for the two sides.
                float t = width / U.Length(dx, dy);
                dx *= t;
                dy *= t;
                // Each LineF also stores the centre point (the last two arguments), which caps and
                // round joins use as the arc centre.
                lines1.Add(new LineF(x + dy, y - dx, x2 + dy, y2 - dx, x2, y2)); // right side
                lines2.Add(new LineF(x2 - dy, y2 + dx, x - dy, y + dx, x, y)); // left side, reverse direction
                x = x2;
                y = y2;
            }
            // Needs at least two points. With one point, lines1 is empty and FigureFromLines fails
            // on index 0.
            FigureFromLines(pb, pen, lines1, lines2);
        }
        private static void AddSingleOutline(
            PathBuilder pb, List<PointF> dashPoints, Pen pen, List<LineF> lines1, List<LineF> lines2)
        {
            lines1.Clear();
            lines2.Clear();
            var c1 = dashPoints[0];
            float x = c1.X, y = c1.Y;
            float width = pen.Width / 2; // half width, preferably
            int count = dashPoints.Count;
            for (int i = 1; i < count; i++)
            {
                var c2 = dashPoints[i];
                float x2 = c2.X, y2 = c2.Y;
                float dx = x2 - x;
                float dy = y2 - y;
                float t = width / U.Length(dx, dy);
                dx *= t;
                dy *= t;
                lines1.Add(new LineF(x + dy, y - dx, x2 + dy, y2 - dx, x2, y2)); // right side
                lines2.Add(new LineF(x2 - dy, y2 + dx, x - dy, y + dx, x, y)); // left side, reverse direction
                x = x2;
                y = y2;
            }
            FigureFromLines(pb, pen, lines1, lines2);
            dashPoints.Clear();
        }

        /// <summary>
        /// Calculates the joins between pen widening segments in lines1 and lines2.
        /// And adds the figure to pb.
        /// Note that lines2 is a reversed sequence.
        /// </summary>
        private static void FigureFromLines(PathBuilder pb, Pen pen, List<LineF> lines1, List<LineF> lines2)
        {
            // The left side was built from the end backward. It is reversed so that lines2[i]
            // pairs with lines1[i] when joins are computed, and the contour then runs right side
            // forward, end cap, left side, start cap.
            lines2.Reverse();

            var line1 = lines1[0];
            var line2 = lines2[0];
            int count = lines1.Count;
            for (int i = 1; i < count; i++)
            {
                var nextLine1 = lines1[i];
                var nextLine2 = lines2[i];
                // All join data has to be set before any line is emitted, because AppendLine reads
                // the flags of both neighbours.
                UpdateLineJoin(line1, nextLine1);
                UpdateLineJoin(line2, nextLine2);
                line1 = nextLine1;
                line2 = nextLine2;
            }

            line1 = lines1[0];
            pb.BeginFigure(line1.P1);
            for (int i = 1; i < count; i++)
            {
                line2 = lines1[i];
                AppendLine(pb, line1, line2, pen);
                line1 = line2;
            }
            line2 = lines2[0];
            // End cap: joins the end of the right side to the start of the reversed left side.
            AppendCap(pb, line1, line2, pen);
            line1 = line2;
            for (int i = 1; i < count; i++)
            {
                line2 = lines2[i];
                AppendLine(pb, line1, line2, pen);
                line1 = line2;
            }
            AppendCap(pb, line1, lines1[0], pen); // close contour
            pb.EndFigure(true);
        }

        /// <summary>
        /// If there are no conditions for simple outlines, use this method.
        /// This one widens also the line ends, it is similar to single outline for each section independently.
        /// Making two figures: right and left.
        /// This way it would work for any TransformedSegments.
        /// </summary>
        private static void AddDoubleOutline(
            PathBuilder pb, PointF[] points, Pen pen, List<LineF> lines1, List<LineF> lines2)
        {
            lines1.Clear();
            lines2.Clear();
            // Starts from the last point so the first segment is the closing edge. The figure then
            // wraps around with no caps.
            var c1 = points[points.Length - 1];
            float x = c1.X, y = c1.Y;
            float width = pen.Width / 2; // half width, preferably
            for (int i = 0; i < points.Length; i++)
            {
                var c2 = points[i];
                float x2 = c2.X, y2 = c2.Y;
                float dx = x2 - x;
                float dy = y2 - y;
                float t = width / U.Length(dx, dy);
                dx *= t;
                dy *= t;
                lines1.Add(new LineF(x + dy, y - dx, x2 + dy, y2 - dx, x2, y2)); // right side
                lines2.Add(new LineF(x2 - dy, y2 + dx, x - dy, y + dx, x, y)); // left side, reverse direction
                x = x2;
                y = y2;
            }
            lines2.Reverse();
            int N = lines1.Count - 1;
            // The join between the last and first segments is computed too, which completes the
            // ring.
            var line1 = lines1[N];
            var line2 = lines2[N];
            for (int i = 0; i <= N; i++)
            {
                var nextLine1 = lines1[i];
                var nextLine2 = lines2[i];
                UpdateLineJoin(line1, nextLine1);
                UpdateLineJoin(line2, nextLine2);
                line1 = nextLine1;
                line2 = nextLine2;
            }
            // right side
            line1 = lines1[N];
            // Each side starts at its join point and ends there, making two closed rings. Winding
            // fill then fills the band between them.
            pb.BeginFigure(line1.PM);
            for (int i = 0; i <= N; i++)
            {
                line2 = lines1[i];
                AppendLine(pb, line1, line2, pen);
                line1 = line2;
            }
            pb.EndFigure(true);
            // left side
            line1 = lines2[N];
            pb.BeginFigure(line1.PM);
            for (int i = 0; i <= N; i++)
            {
                line2 = lines2[i];
                AppendLine(pb, line1, line2, pen);
                line1 = line2;
            }
            pb.EndFigure(true);
        }

        /// <summary>
        /// Checks how a join between segments must be formed, based on the current and next lines.
        /// Considering problem cases where the lines make a U-flip, or one inside the other, etc.
        /// Updates the join variables of the involved lines.
        /// </summary>
        private static void UpdateLineJoin(LineF line1, LineF line2)
        {
            // (ex, ey) is line2's direction placed at line1's end. Its side relative to line1
            // tells which way the path turns.
            float ex = line2.X2 + line1.X2 - line2.X1;
            float ey = line2.Y2 + line1.Y2 - line2.Y1;
            // A turn to the outer side gets a real join (miter, round or bevel). The 1e-4
            // tolerance counts nearly straight runs as outer too.
            if (U.ClockwiseValue(line1.X1, line1.Y1, line1.X2, line1.Y2, ex, ey) > -1e-4f)
            {
                // if end point of line2 is to the left of line1
                line1.AddJoin = true;
                return;
            }
            // here line1 and line2 are to the right of each other
            IntersectF c;
            // On the inner side the two offset lines overlap. When they meet, both are trimmed to
            // the crossing point. When they are parallel, ViaP sends the contour through the
            // centre point.
            if (!U.GetIntersection(line1, line2, out c))
            {
                // if the lines don't intersect not even when extrapolated
                line1.ViaP = true;
                return;
            }
            // The trim parameters set here are checked by AppendLine to decide whether the
            // crossing lies within both lines.
            line1.T2 = c.L1T; line2.T1 = c.L2T;
            line1.XE = c.P.X; line1.YE = c.P.Y;
        }

        /// <summary>
        /// Add a cap between line1 and line2, where contour is split, or at the beginning and end of the lines.
        /// </summary>
        private static void AppendCap(PathBuilder pb, LineF line1, LineF line2, Pen pen)
        {
            var cap = pen.LineCap;
            switch (cap)
            {
                case PenLineCap.Flat: // no special case
                    pb.AddLine(line1.P2);
                    pb.AddLine(line2.P1);
                    return;
                case PenLineCap.Round:
                    var p = line1.P2;
                    pb.AddLine(p);
                    pb.AddArc(line1.PE, p, line2.P1, pen.Width / 2);
                    return;
                // A square cap extends each side line by half the width beyond the end point,
                // giving a square end.
                case PenLineCap.Square: // the most tricky one
                    float w = pen.Width / 2;
                    pb.AddLine(U.Extrapolate(line1, w));
                    pb.AddLine(U.Extrapolate(line2, -w));
                    return;
                default: return; // no cap at all
            }
        }

        /// <summary>
        /// Append lines of 2 joined segments to the contour.
        /// </summary>
        private static void AppendLine(PathBuilder pb, LineF line1, LineF line2, Pen pen)
        {
            // what is the outline if two points are in the same place?
            // if there is such, add middle point between line2.P1,line1.P2 to the contour

            if (U.TooClose(line1.X2 - line2.X1, line1.Y2 - line2.Y1))
            {
                // When the endpoints nearly meet, one midpoint is used in place of a near-zero
                // edge.
                pb.AddLine(new PointF((line1.X2 + line2.X1) / 2, (line1.Y2 + line2.Y1) / 2));
                return;
            }
            if (line1.AddJoin)
            {
                AppendJoin(pb, line1, line2, pen);
                return;
            }
            if (line1.ViaP)
            {
                pb.AddLines(new PointF[] { line1.P2, line1.PE, line2.P1 });
                return;
            }
            // The inner crossing is used only when it lies within both lines. Otherwise both raw
            // endpoints are kept, so the outline does not spike.
            if (line1.T1 < line1.T2 && line2.T1 < line2.T2)
            {
                // if intersection point is within the lines, clockwise
                // connect to intersection point
                pb.AddLine(line1.PE);
                return;
            }
            pb.AddLine(line1.P2);
            pb.AddLine(line2.P1);
        }

        /// <summary>
        /// Append the join between line1 and line2, unless LineJoin is bevel.
        /// </summary>
        private static void AppendJoin(PathBuilder pb, LineF line1, LineF line2, Pen pen)
        {
            if (pen.LineJoin == PenLineJoin.Round)
            {
                var p2 = line1.P2;
                pb.AddLine(p2);
                pb.AddArc(line1.PE, p2, line2.P1, pen.Width / 2);
                return;
            }
            else if (pen.LineJoin == PenLineJoin.Miter)
            {
                var xc = U.GetIntersection(line1, line2);
                // Negative infinity on X means the lines are parallel, so the join falls back to a
                // bevel.
                if (!float.IsNegativeInfinity(xc.X))
                {
                    float d = U.Length(xc.X - line1.XE, xc.Y - line1.YE);
                    // The miter ratio is the distance from the centre to the miter tip divided by
                    // half the width. Example: width 2, tip 3 away, ratio 3, so it needs
                    // MiterLimit of 3 or more, otherwise a bevel is used.
                    if (pen.MiterLimit >= d * 2 / pen.Width)
                    {
                        pb.AddLine(xc);
                        return;
                    }
                }
            }
            pb.AddLine(line1.P2);
            pb.AddLine(line2.P1);
        }
    }
}
