using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Drawing;
using System.Numerics;
using GrapeCity.Documents.Imaging.Localization;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Helps to create a <see cref="GraphicsPath"/> by adding figures.
    /// </summary>
    internal class PathBuilder 
    {
        readonly List<IFigure> _figures;
        PathFigure _targetFigure;
        readonly bool _cloneFigures;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PathBuilder()
        {
            _figures = new List<IFigure>();
            _cloneFigures = true;
        }

        // internal - for performance
        internal PathBuilder(int capacity, bool cloneFigures)
        {
            _figures = new List<IFigure>(capacity);
            _cloneFigures = cloneFigures;
        }

        /// <summary>
        /// Gets the list of figures.
        /// </summary>
        public List<IFigure> Figures
        {
            get { return _figures; }
        }

        /// <summary>
        /// Resets the builder, so it can be used to build another path.
        /// </summary>
        public void Clear()
        {
            _figures.Clear();
            _targetFigure = null;
        }

        /// <summary>
        /// Adds a figure to the builder.
        /// </summary>
        /// <param name="figure">A <see cref="IFigure"/>  object.</param>
        public void AddFigure(IFigure figure)
        {
            if (figure == null)
                throw new ArgumentNullException(nameof(figure));

            _figures.Add(figure);
        }


        /// <summary>
        /// Adds figures to the path.
        /// </summary>
        /// <param name="figures">An array of <see cref="IFigure"/> objects.</param>
        public void AddFigures(params IFigure[] figures)
        {
            if (figures == null)
                throw new ArgumentNullException(nameof(figures));
            for (int i = 0; i < figures.Length; i++)
            {
                if (figures[i] == null)
                    throw new ArgumentNullException(nameof(figures) + "[" + i + "]");
            }
            _figures.AddRange(figures);
        }

        /// <summary>
        /// Converts builder data into a path.
        /// </summary>
        public GraphicsPath ToPath(FillMode fillMode = FillMode.Alternate)
        {
            // With cloning off the stored figures go straight into the path, so later changes to
            // this builder's figures also reach that path.
            IFigure[] figures;
            var list = _figures;
            var n = list.Count;
            figures = new IFigure[n];

            if (!_cloneFigures)
            {
                _figures.CopyTo(figures);
            }
            else
            {
                for (int i = 0; i < figures.Length; i++)
                {
                    figures[i] = list[i].Clone();
                }
            }
            return new GraphicsPath(fillMode, figures);
        }

        /// <summary>
        /// Converts builder data into a path. Apply the world transform to the resulting path.
        /// </summary>
        public GraphicsPath ToPath(FillMode fillMode, Matrix3x2 worldTransform)
        {
            IFigure[] figures;
            var list = _figures;
            var n = list.Count;
            figures = new IFigure[n];

            // With cloning off the world transform is multiplied into the builder's own figures,
            // so each call stacks it again on the same figures.
            if (!_cloneFigures)
            {
                for (int i = 0; i < figures.Length; i++)
                {
                    var fg = list[i];
                    fg.Transform *= worldTransform;
                    figures[i] = fg;
                }
            }
            else
            {
                // Clones take the world transform, and the stored figures keep their own
                // transforms unchanged.
                for (int i = 0; i < figures.Length; i++)
                {
                    var f = list[i].Clone();
                    f.Transform *= worldTransform;
                    figures[i] = f;
                }
            }
            return new GraphicsPath(fillMode, figures);
        }

        /// <summary>
        /// Gets whether a path figure is currently being built.
        /// </summary>
        public bool FigureStarted
        {
            get { return _targetFigure != null; }
        }

        /// <summary>
        /// Gets whether the builder has already added any segments to the figure being built.
        /// </summary>
        public bool FigureHasSegments
        {
            // Segments stays null until the first segment is added, so an empty AddLines or
            // AddCubicBeziers call leaves this false.
            get { return _targetFigure?.Segments != null; }
        }

        #region Figures

        /// <summary>
        /// Begins a path figure.
        /// </summary>
        /// <param name="startPoint">The start point of the figure.</param>
        /// <remarks>
        /// Call this method before adding line or curve segments to the path.
        /// </remarks>
        public void BeginFigure(PointF startPoint)
        {
            if (_targetFigure != null)
                throw new Exception(Strings.FigureAlreadyStarted);
            _targetFigure = new PathFigure(startPoint);
        }

        /// <summary>
        /// Begins a path figure.
        /// </summary>
        /// <param name="startX">The x-coordinate of the start point of the figure.</param>
        /// <param name="startY">The y-coordinate of the start point of the figure.</param>
        /// <remarks>
        /// Call this method before adding line or curve segments to the path.
        /// </remarks>
        public void BeginFigure(float startX, float startY)
        {
            if (_targetFigure != null)
                throw new Exception(Strings.FigureAlreadyStarted);

            _targetFigure = new PathFigure(new PointF(startX, startY));
        }

        /// <summary>
        /// Ends the current path figure.
        /// </summary>
        /// <param name="closeFigure">If <c>true</c>connects the end point of the figure by a line with the start point.</param>
        public IFigure EndFigure(bool closeFigure)
        {
            PathFigure fg = _targetFigure;
            // A figure with no segments is never marked closed, but it is still added to the list.
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            // connect the ends
            if (closeFigure && fg.Segments != null)
            {
                fg.Closed = true;
            }

            _targetFigure = null;
            _figures.Add(fg);
            return fg;
        }

        /// <summary>
        /// Drops the figure being built without adding it, so BeginFigure can be called again.
        /// </summary>
        public void CancelFigure()
        {
            _targetFigure = null;
        }

        #endregion

        #region Segments

        /// <summary>
        /// Adds a line, starting from the last point of the figure, to the path.
        /// </summary>
        /// <param name="endPoint">The end point for the segment.</param>
        public void AddLine(PointF endPoint)
        {
            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            var list = fg.Segments;
            if (list == null)
            {
                list = new List<ISegment>();
                fg.Segments = list;
            }
            list.Add(new LineSegment(endPoint));
        }

        /// <summary>
        /// Adds a line, starting from the last point of the figure, to the path.
        /// </summary>
        /// <param name="endPointX">The X-coordinate for the segment end point.</param>
        /// <param name="endPointY">The Y-coordinate for the segment end point.</param>
        public void AddLine(float endPointX, float endPointY)
        {
            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            var list = fg.Segments;
            if (list == null)
            {
                list = new List<ISegment>();
                fg.Segments = list;
            }
            list.Add(new LineSegment(new PointF(endPointX, endPointY)));
        }

        /// <summary>
        /// Adds a series of lines to the path.
        /// </summary>
        /// <param name="points">An array of <see cref="PointF"/> objects.</param>
        public void AddLines(params PointF[] points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));
            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);
            // An empty array adds nothing and does not create the segment list.
            if (points.Length == 0)
                return;

            var list = fg.Segments;
            if (list == null)
            {
                list = new List<ISegment>();
                fg.Segments = list;
            }
            list.Add(new LinesSegment(points, false));
        }

        /// <summary>
        /// Adds a cubic Bézier curve to the path using a <see cref="PointF"/> for the control point.
        /// </summary>
        /// <param name="controlPoint1">The first control point for the Bézier curve.</param>
        /// <param name="controlPoint2">The second control point for the Bézier curve.</param>
        /// <param name="endPoint">The final control point for the Bézier curve.</param>
        public void AddCubicBezier(PointF controlPoint1, PointF controlPoint2, PointF endPoint)
        {
            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            var list = fg.Segments;
            if (list == null)
            {
                list = new List<ISegment>();
                fg.Segments = list;
            }
            list.Add(new CubicBezierSegment(controlPoint1, controlPoint2, endPoint));
        }

        /// <summary>
        /// Adds a series of cubic Bézier curves to the path using an array of <see cref="PointF"/> objects.
        /// </summary>
        /// <param name="points">An array of <see cref="PointF"/> objects.</param>
        /// <remarks>
        /// The <paramref name="points"/> should contain a multiple of 3 number of structures:
        /// [control_point1][control_point2][end_point]
        /// </remarks>
        public void AddCubicBeziers(params PointF[] points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));

            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            int n = points.Length;
            if (n > 0)
            {
                // Each curve takes three points (two control points and an end), so 6 points make
                // two curves and 5 points throw.
                if (n % 3 != 0)
                    throw new Exception(Strings.CubicBezierRequires3Points);

                var list = fg.Segments;
                if (list == null)
                {
                    list = new List<ISegment>();
                    fg.Segments = list;
                }
                list.Add(new CubicBeziersSegment(points));
            }
        }

        /// <summary>
        /// Adds a series of quadratic Bézier curves to the path using an array of <see cref="PointF"/> objects.
        /// </summary>
        /// <param name="points">An array of <see cref="PointF"/> objects.</param>
        /// <remarks>
        /// The <paramref name="points"/> should contain a multiple of 2 number of structures:
        /// [control_point][end_point]
        /// </remarks>
        public void AddQuadraticBeziers(params PointF[] points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));

            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            int n = points.Length;
            if (n > 0)
            {
                // Each curve takes two points (a control point and an end), so 4 points make two
                // curves and 3 throw.
                if (n % 2 != 0)
                    throw new Exception(Strings.QuadraticBezierRequires2Points);

                var list = fg.Segments;
                if (list == null)
                {
                    list = new List<ISegment>();
                    fg.Segments = list;
                }
                list.Add(new QuadraticBeziersSegment(points));
            }
        }

        /// <summary>
        /// Adds a quadratic Bézier curve to the path using a <see cref="PointF"/> for the control point.
        /// </summary>
        /// <param name="controlPoint">A <see cref="PointF"/> that represents the control point for the Bézier curve.</param>
        /// <param name="endPoint">A <see cref="PointF"/> that represents the ending point of the Bézier curve.</param>
        public void AddQuadraticBezier(PointF controlPoint, PointF endPoint)
        {
            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            var list = fg.Segments;
            if (list == null)
            {
                list = new List<ISegment>();
                fg.Segments = list;
            }
            list.Add(new QuadraticBezierSegment(controlPoint, endPoint));
        }

        #endregion

        #region Test arcs

        public void AddArc(ArcSegment arcSegment)
        {
            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            var list = fg.Segments;
            // The arc starts at the end of the last segment, or at the figure start point when
            // there are no segments yet.
            var p1 = list == null || list.Count == 0 ? fg.StartPoint : list[list.Count - 1].EndPoint;

            float x1 = p1.X, y1 = p1.Y;
            float x2 = arcSegment.Point.X;
            float y2 = arcSegment.Point.Y;

            // An arc whose end point falls on its start point has no defined ellipse, so nothing
            // is added.
            if (Math.Abs(x1 - x2) < 0.0001f && Math.Abs(y1 - y2) < 0.0001f)
                return;

            if (list == null)
            {
                list = new List<ISegment>();
                fg.Segments = list;
            }

            float rx = Math.Abs(arcSegment.Size.Width);
            float ry = Math.Abs(arcSegment.Size.Height);

            // A radius of about zero makes the ellipse flat, so a straight line to the end point
            // takes its place.
            if (rx < 0.0001f || ry < 0.0001f)
            {
                // draw a line between the current point and the end point
                list.Add(new LineSegment(arcSegment.Point));
                return;
            }

            // Half the chord, rotated into the ellipse's own axes, so the center can be found as
            // if the ellipse were not rotated.
            float x1_ = (x1 - x2) / 2;
            float y1_ = (y1 - y2) / 2;
            float angle = arcSegment.RotationAngle * (float)(Math.PI / 180.0);

            float sinPhi = (float)Math.Sin(angle);
            float cosPhi = (float)Math.Cos(angle);

            float x1_Rot = x1_ * cosPhi + y1_ * sinPhi;
            float y1_Rot = -x1_ * sinPhi + y1_ * cosPhi;

            float x1_Rot_Sq = x1_Rot * x1_Rot;
            float y1_Rot_Sq = y1_Rot * y1_Rot;

            float rx_Sq = rx * rx;
            float ry_Sq = ry * ry;

            float cx_;
            float cy_;
            float radii_check = x1_Rot_Sq / rx_Sq + y1_Rot_Sq / ry_Sq;
            // A value over 1 means the radii are too small to span the chord. Both radii are
            // scaled up by its square root, so the chord becomes a diameter and the center falls
            // on the chord midpoint.
            if (radii_check > 1.0)
            {
                radii_check = (float)Math.Sqrt(radii_check);
                rx *= radii_check;
                ry *= radii_check;

                cx_ = 0;
                cy_ = 0;
            }
            else
            {
                float cmult = (float)Math.Sqrt((rx_Sq * ry_Sq - (rx_Sq * y1_Rot_Sq + ry_Sq * x1_Rot_Sq)) / (rx_Sq * y1_Rot_Sq + ry_Sq * x1_Rot_Sq));
                // Of the two possible centers, the flags pick one. The sign flips when the
                // large-arc choice matches clockwise sweep.
                if (arcSegment.ArcSize == ArcSize.Large == (arcSegment.SweepDirection == SweepDirection.Clockwise))
                {
                    cmult = -cmult;
                }

                cx_ = cmult * ((rx * y1_Rot) / ry);
                cy_ = cmult * (-(ry * x1_Rot) / rx);
            }

            // Rotates the center back into page coordinates and moves it from the chord midpoint.
            float cx = cx_ * cosPhi - cy_ * sinPhi + ((x1 + x2) / 2);
            float cy = cx_ * sinPhi + cy_ * cosPhi + ((y1 + y2) / 2);

            // Start and end angles are measured on the unit circle, after dividing by the radii.
            float theta1 = (float)Math.Atan2(((y1_Rot - cy_) / ry), ((x1_Rot - cx_) / rx));
            float theta2 = (float)Math.Atan2(((-y1_Rot - cy_) / ry), ((-x1_Rot - cx_) / rx));

            float deltatheta = theta2 - theta1;

            // Sweep is made positive for clockwise and negative otherwise, so it runs the right
            // way round, up to a full turn.
            if (arcSegment.SweepDirection == SweepDirection.Clockwise)
            {
                if (deltatheta < 0)
                {
                    deltatheta += (float)(Math.PI * 2);
                }
            }
            else
            {
                if (deltatheta > 0)
                {
                    deltatheta -= (float)(Math.PI * 2);
                }
            }

            // One curve per 60 degrees or part of it, rounded up. A sweep of 2.2 rad gives 2.2 /
            // 1.047 = 2.1, so 3 curves.
            int segments = (int)(Math.Abs(deltatheta / (float)(Math.PI * 2 / 6)) + 0.9999f);
            if (segments == 0)
            {
                list.Add(new LineSegment(arcSegment.Point));
                return;
            }

            int segs = segments - 1;

            // angle that each segement should sweep
            float segmentTheta = deltatheta / segments;

            // Handle length of a cubic curve for an arc of this angle on a unit circle. For 60
            // degrees, tan(15°) × 4/3 ≈ 0.357.
            float t = (float)Math.Tan(segmentTheta / 4) * 4f / 3f;

            float sin_th1 = (float)Math.Sin(theta1);
            float cos_th1 = (float)Math.Cos(theta1);
            for (int i = 0; i < segments; i++)
            {
                if (i < segs)
                {
                    theta1 += segmentTheta;
                    deltatheta -= segmentTheta;
                }
                else
                {
                    // The last curve ends on the exact target angle and point, so rounding left
                    // over from the earlier steps cannot leave a gap.
                    theta1 = theta2;
                    if (deltatheta != segmentTheta)
                    {
                        // The sweep left for the last piece may differ from the others, so its
                        // handle length is worked out again.
                        t = (float)Math.Tan(deltatheta / 4) * 4f / 3f;
                    }
                }

                float sin_th2 = (float)Math.Sin(theta1);
                float cos_th2 = (float)Math.Cos(theta1);
                float x3;
                float y3;


                if (i < segs)
                {
                    x3 = cosPhi * rx * cos_th2 - sinPhi * ry * sin_th2 + cx;
                    y3 = sinPhi * rx * cos_th2 + cosPhi * ry * sin_th2 + cy;
                }
                else
                {
                    x3 = x2;
                    y3 = y2;
                }


                // The handles lie along the ellipse tangents at the two ends, scaled by t and
                // rotated by the ellipse angle.
                float ddx1 = (-cosPhi * rx * sin_th1 - sinPhi * ry * cos_th1) * t;
                float ddy1 = (-sinPhi * rx * sin_th1 + cosPhi * ry * cos_th1) * t;

                float ddx2 = (cosPhi * rx * sin_th2 + sinPhi * ry * cos_th2) * t;
                float ddy2 = (sinPhi * rx * sin_th2 - cosPhi * ry * cos_th2) * t;

                list.Add(new CubicBezierSegment(new PointF(x1 + ddx1, y1 + ddy1), new PointF(x3 + ddx2, y3 + ddy2), new PointF(x3, y3)));

                // The end of this curve is the start of the next one.
                sin_th1 = sin_th2;
                cos_th1 = cos_th2;
                x1 = x3;
                y1 = y3;
            }
        }

        #endregion

        internal void AddArc(PointF pc, PointF p1, PointF p2, float r)
        {
            PathFigure fg = _targetFigure;
            if (fg == null)
                throw new Exception(Strings.NoTargetFigure);

            var list = fg.Segments;
            if (list == null)
            {
                list = new List<ISegment>();
                fg.Segments = list;
            }

            // dp / (r × r) below is used as the cosine of the angle between the two radii from pc,
            // so dp > 0 means less than 90 degrees.
            float dp = U.DotProduct102(pc, p1, p2);

            float a;
            if (dp > 0)
            {
                // One cubic curve covers an angle under 90 degrees well enough. The handle factor
                // is 4/3 × tan(angle / 4).
                float cos = dp / (r * r);
                a = (float)Math.Tan(Math.Acos(cos) / 4.0) * 4.0f / 3.0f;
                AddArcSeg(list, pc, p1, p2, a);
            }
            else
            {
                // For 90 degrees or more the arc is split at a point at distance r from pc,
                // perpendicular to the chord p1-p2. Each half then gets its own curve.
                float p1p2dx = p2.X - p1.X;
                float p1p2dy = p2.Y - p1.Y;
                float p1p2lenth = U.Length(p1p2dx, p1p2dy);
                float d = r / p1p2lenth;

                PointF middlePoint = new PointF(pc.X + d * p1p2dy, pc.Y - d * p1p2dx);

                // Of the two perpendicular directions, this keeps the middle point on the side the
                // arc actually bends toward.
                if (U.ClockwiseValue(p1, pc, middlePoint) > 0)
                {
                    middlePoint = new PointF(pc.X - d * p1p2dy, pc.Y + d * p1p2dx);
                }

                dp = U.DotProduct102(pc, p1, middlePoint);

                float cos = dp / (r * r);
                a = (float)Math.Tan(Math.Acos(cos) / 4.0) * 4.0f / 3.0f;
                AddArcSeg(list, pc, p1, middlePoint, a);
                AddArcSeg(list, pc, middlePoint, p2, a);
            }
        }

        /// <summary>
        /// Handles are the radius vectors at p0 and p3 turned by 90 degrees and scaled by a, so
        /// they run tangent to the circle. p0 is not added, since it is the current point.
        /// </summary>
        private static void AddArcSeg(List<ISegment> segs, PointF pc, PointF p0, PointF p3, float a)
        {
            PointF p1 = new PointF(p0.X - (p0.Y - pc.Y) * a, p0.Y + (p0.X - pc.X) * a);
            PointF p2 = new PointF(p3.X + (p3.Y - pc.Y) * a, p3.Y - (p3.X - pc.X) * a);
            segs.Add(new CubicBezierSegment(p1, p2, p3));
        }
    }
}
