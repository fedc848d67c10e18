/*
 * Represents a closed rounded rectangle that turns itself into a cached polygon on demand. The
 * setters for bounds, radii and direction, and Reverse, only mark the cache stale. Each Flatten
 * overload then rebuilds it when it is stale or when the combined transform differs from the one
 * it was built with. UpdatePoints clamps the radii and walks the outline as corner Béziers joined
 * by straight edges. It then drops near-duplicate points and stores the array and its bounding
 * box. TransformedPoints, the Transformed min/max members and MaxIntersections report that stored
 * result, so they show the last Flatten; before any Flatten the points are null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    internal class RoundRectFigure : IFigure
    {
        // Magic number for cubic Bezier constant.
        const float c = 0.552f;

        /// <summary>
        /// Outline from the last UpdatePoints, already transformed; the array is overwritten in
        /// place when the new point count matches.
        /// </summary>
        PointF[] _points;
        RectangleF _bounds;
        float _rx, _ry;
        float _minX, _maxX, _minY, _maxY;
        bool _collapsed;
        bool _counterclockwise;
        /// <summary>
        /// Cleared by every shape-changing setter and by Reverse; only the Flatten overloads set it
        /// again.
        /// </summary>
        bool _pointsValid; // false initially
        Matrix3x2 _ownTransform = Matrix3x2.Identity;
        /// <summary>
        /// Combined transform the cached points were built with; Flatten compares against it to
        /// detect a changed transform.
        /// </summary>
        Matrix3x2 _resTransform = Matrix3x2.Identity;

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public RoundRectFigure(RectangleF bounds, float radius)
        {
            _bounds = bounds;
            _ry = _rx = radius;
        }

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public RoundRectFigure(RectangleF bounds, float radiusX, float radiusY)
        {
            _bounds = bounds;
            _rx = radiusX;
            _ry = radiusY;
        }

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public RoundRectFigure(float x, float y, float width, float height, float radius)
        {
            _bounds = new RectangleF(x, y, width, height);
            _ry = _rx = radius;
        }

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public RoundRectFigure(float x, float y, float width, float height, float radiusX, float radiusY)
        {
            _bounds = new RectangleF(x, y, width, height);
            _rx = radiusX;
            _ry = radiusY;
        }

        /// <summary>
        /// Gets or sets the bounding rectangle.
        /// </summary>
        public RectangleF Bounds
        {
            get { return _bounds; }
            set
            {
                if (_bounds != value)
                {
                    _bounds = value;
                    _pointsValid = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the round corners' x-axis radius.
        /// </summary>
        public float RadiusX
        {
            get { return _rx; }
            set
            {
                if (_rx != value)
                {
                    _rx = value;
                    _pointsValid = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the round corners' y-axis radius.
        /// </summary>
        public float RadiusY
        {
            get { return _ry; }
            set
            {
                if (_ry != value)
                {
                    _ry = value;
                    _pointsValid = false;
                }
            }
        }

        /// <summary>
        /// Specifies whether to draw the figure in clockwise direction (the default) or counter-clockwise.
        /// </summary>
        public bool Counterclockwise
        {
            get { return _counterclockwise; }
            set
            {
                if (_counterclockwise != value)
                {
                    _counterclockwise = value;
                    _pointsValid = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the figure transform.
        /// </summary>
        public Matrix3x2 Transform
        {
            get { return _ownTransform; }
            // Does not clear _pointsValid; a new value is still picked up because Flatten sees
            // that the combined transform no longer equals _resTransform.
            set { _ownTransform = value; }
        }

        bool IFigure.Closed
        {
            get { return true; }
        }

        void IFigure.Reverse()
        {
            _counterclockwise = !_counterclockwise;
            _pointsValid = false;
        }

        int IFigure.MaxIntersections
        {
            get
            {
                // Depends on _collapsed, which is only set by UpdatePoints, so the value reflects
                // the last Flatten.
                return _collapsed ? 0 : 2;
            }
        }

        PointF[] IFigure.TransformedPoints
        {
            get
            {
                return _points;
            }
        }

        float IFigure.TransformedMinX
        {
            get
            {
                return _minX;
            }
        }

        float IFigure.TransformedMaxX
        {
            get
            {
                return _maxX;
            }
        }

        float IFigure.TransformedMinY
        {
            get
            {
                return _minY;
            }
        }

        float IFigure.TransformedMaxY
        {
            get
            {
                return _maxY;
            }
        }

        /// <summary>
        /// Clones the figure.
        /// </summary>
        public IFigure Clone()
        {
            // Copies only the shape inputs, own transform and direction; the clone has no cached
            // points and builds them on its first Flatten.
            return new RoundRectFigure(_bounds, _rx, _ry)
            {
                _ownTransform = _ownTransform, _counterclockwise = _counterclockwise,
            };
        }

        bool IFigure.Flatten(Matrix3x2 worldTransform)
        {
            // The figure's own transform is applied first, then the world transform, following
            // Matrix3x2 row-vector multiplication order.
            worldTransform = _ownTransform * worldTransform;

            if (!_pointsValid || _resTransform != worldTransform)
            {
                _resTransform = worldTransform;
                UpdatePoints(worldTransform);
                _pointsValid = true;
            }

            return !_collapsed;
        }

        bool IFigure.Flatten()
        {
            // The parameterless overload builds untransformed points and ignores _ownTransform,
            // rebuilding if the last build used another transform.
            if (!_pointsValid || _resTransform != Matrix3x2.Identity)
            {
                _resTransform = Matrix3x2.Identity;
                UpdatePoints(Matrix3x2.Identity);
                _pointsValid = true;
            }

            return !_collapsed;
        }

        private void UpdatePoints(Matrix3x2 m)
        {
            float x = _bounds.X;
            float y = _bounds.Y;
            float w = _bounds.Width;
            float h = _bounds.Height;

            float xw = x + w;
            float yh = y + h;

            // From here w and h are half sizes, and each radius is clamped to them. For example,
            // width 20 with rx 15 gives rx = 10 and rxh = false, so the horizontal edges between
            // corners shrink to nothing.
            w /= 2;
            h /= 2;

            float rx = _rx, ry = _ry;
            // rxh and ryh record whether a straight edge remains between the corners; when false
            // the edge point would duplicate a curve end, so it is skipped.
            bool rxh = true;
            if (rx >= w)
            {
                rx = w;
                rxh = false;
            }
            bool ryh = true;
            if (ry >= h)
            {
                ry = h;
                ryh = false;
            }

            var list = new List<PointF>(0x41);

            // A zero or negative radius after clamping produces a plain four-corner rectangle.
            // This also happens when a negative width or height makes the half size negative.
            if (rx <= 0 || ry <= 0)
            {
                if (!_counterclockwise)
                {
                    list.Add(U.Transform(x, y, m));
                    list.Add(U.Transform(xw, y, m));
                    list.Add(U.Transform(xw, yh, m));
                    list.Add(U.Transform(x, yh, m));
                }
                else
                {
                    list.Add(U.Transform(x, y, m));
                    list.Add(U.Transform(x, yh, m));
                    list.Add(U.Transform(xw, yh, m));
                    list.Add(U.Transform(xw, y, m));
                }
            }
            else
            {
                // Handle lengths for each axis; every corner curve runs from an edge point at
                // distance rx or ry from the corner, with handles pulled toward the corner by
                // these amounts.
                float cx = rx * c;
                float cy = ry * c;
                if (!_counterclockwise)
                {
                    // Clockwise with y growing downward: start at the right end of the top edge,
                    // then go through the top-right corner, down the right side, along the bottom
                    // and up the left side. The top edge closes implicitly back to this first
                    // point.
                    list.Add(U.Transform(xw - rx, y, m));
                    ((ISegment)new CubicBezierSegment(new PointF(xw - rx + cx, y), new PointF(xw, y + ry - cy), new PointF(xw, y + ry)))
                         .AppendDrawingPoints(list, m);
                    if (ryh)
                        list.Add(U.Transform(xw, yh - ry, m));
                    ((ISegment)new CubicBezierSegment(new PointF(xw, yh - ry + cy), new PointF(xw - rx + cx, yh), new PointF(xw - rx, yh)))
                         .AppendDrawingPoints(list, m);
                    if (rxh)
                        list.Add(U.Transform(x + rx, yh, m));
                    ((ISegment)new CubicBezierSegment(new PointF(x + rx - cx, yh), new PointF(x, yh - ry + cy), new PointF(x, yh - ry)))
                         .AppendDrawingPoints(list, m);
                    if (ryh)
                        list.Add(U.Transform(x, y + ry, m));
                    ((ISegment)new CubicBezierSegment(new PointF(x, y + ry - cy), new PointF(x + rx - cx, y), new PointF(x + rx, y)))
                         .AppendDrawingPoints(list, m);
                }
                else
                {
                    // Mirror of the clockwise branch: start at the left end of the top edge and go
                    // down the left side first.
                    list.Add(U.Transform(x + rx, y, m));
                    ((ISegment)new CubicBezierSegment(new PointF(x + rx - cx, y), new PointF(x, y + ry - cy), new PointF(x, y + ry)))
                         .AppendDrawingPoints(list, m);
                    if (ryh)
                        list.Add(U.Transform(x, yh - ry, m));
                    ((ISegment)new CubicBezierSegment(new PointF(x, yh - ry + cy), new PointF(x + rx - cx, yh), new PointF(x + rx, yh)))
                         .AppendDrawingPoints(list, m);
                    if (rxh)
                        list.Add(U.Transform(xw - rx, yh, m));
                    ((ISegment)new CubicBezierSegment(new PointF(xw - rx + cx, yh), new PointF(xw, yh - ry + cy), new PointF(xw, yh - ry)))
                         .AppendDrawingPoints(list, m);
                    if (ryh)
                        list.Add(U.Transform(xw, y + ry, m));
                    ((ISegment)new CubicBezierSegment(new PointF(xw, y + ry - cy), new PointF(xw - rx + cx, y), new PointF(xw - rx, y)))
                         .AppendDrawingPoints(list, m);
                }
            }

            // Scans from the end, comparing each point with the last point kept. The first
            // comparison is against list[0], which catches the wrap-around join of the closed
            // figure. When the loop ends, p0 is list[1] if any later point survived, otherwise
            // list[0].
            var p0 = list[0];
            for (int i = list.Count - 1; i > 0; i--)
            {
                var pt = list[i];
                if (!U.TooClose(pt, p0))
                    p0 = pt;
                else
                    list.RemoveAt(i);
            }


            // Handles the one pair the backward scan never checks: list[0] against list[1].
            if (list.Count > 1)
            {
                if (U.TooClose(list[0], p0))
                    list.RemoveAt(1);
            }

            {
                var pts = _points;
                var n = list.Count;

                // Reuses the existing array when the size is unchanged to avoid an allocation; a
                // caller still holding the old TransformedPoints array sees the new values.
                if (pts != null && pts.Length == n)
                {
                    list.CopyTo(pts);
                }
                else
                {
                    pts = list.ToArray();
                    _points = pts;
                }

                p0 = pts[0];
                float minX = p0.X, maxX = minX, minY = p0.Y, maxY = minY;
                // Fewer than three distinct points enclose no area, so Flatten returns false and
                // MaxIntersections reports 0.
                _collapsed = n < 3;
                for (int i = 1; i < pts.Length; i++)
                {
                    p0 = pts[i];
                    float r;
                    r = p0.X;
                    // The else-if is enough because min and max both start at the first point, so
                    // a value cannot be below the minimum and above the maximum at once.
                    if (minX > r) minX = r; else if (maxX < r) maxX = r;
                    r = p0.Y;
                    if (minY > r) minY = r; else if (maxY < r) maxY = r;
                }
                _minX = minX;
                _maxX = maxX;
                _minY = minY;
                _maxY = maxY;
            }
        }
    }
}
