/*
 * Approximates an ellipse inside a bounding rectangle with four cubic Bézier curves, flattens them
 * into a cached closed polygon, and exposes that polygon with its bounds. Setting Bounds or
 * Counterclockwise, or calling Reverse, marks the cache stale. Flatten rebuilds the cache through
 * UpdatePoints only when it is stale or when the combined transform differs from the last one
 * used. The Transformed* members read the cache, so they are empty until Flatten has run and
 * reflect the last Flatten call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Imaging
{
    internal class EllipticFigure : IFigure
    {
        /// <summary>
        /// Fraction of the half-width and half-height by which each control point sits away from
        /// the axis point it flanks.
        /// </summary>
        const float CONTROLPOINT = 0.552f;

        /// <summary>
        /// Flattened polygon in transformed coordinates, without a repeated closing point. The same
        /// array is reused when the new point count matches.
        /// </summary>
        PointF[] _points;
        RectangleF _bounds;

        Matrix3x2 _ownTransform = Matrix3x2.Identity;
        /// <summary>
        /// Combined transform the cache was built with; Flatten compares against it to detect a
        /// change.
        /// </summary>
        Matrix3x2 _resTransform = Matrix3x2.Identity;
        float _minX;
        float _maxX;
        float _minY;
        float _maxY;

        /// <summary>
        /// Set when fewer than three points survive flattening; the figure then reports no
        /// intersections, and Flatten returns false.
        /// </summary>
        bool _collapsed;
        bool _counterclockwise;
        bool _pointsValid;


        public EllipticFigure(RectangleF bounds)
        {
            _bounds = bounds;
        }

        public EllipticFigure(float x, float y, float width, float height)
        {
            _bounds = new RectangleF(x, y, width, height);
        }

        public RectangleF Bounds
        {
            get
            {
                return _bounds;
            }
            set
            {
                if (_bounds != value)
                {
                    _bounds = value;
                    _pointsValid = false;
                }
            }
        }

        public bool Counterclockwise
        {
            get
            {
                return _counterclockwise;
            }
            set
            {
                if (_counterclockwise != value)
                {
                    _counterclockwise = value;
                    _pointsValid = false;
                }
            }
        }

        public Matrix3x2 Transform
        {
            get
            {
                return _ownTransform;
            }
            set
            {
                // No invalidation is needed here, because Flatten compares the combined transform
                // with _resTransform and rebuilds when they differ.
                _ownTransform = value;
            }
        }

        bool IFigure.Closed
        {
            get
            {
                return true;
            }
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
                // A straight line meets an ellipse at most twice.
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
        /// The copy gets the bounds, own transform and direction but no cached points, so it must
        /// be flattened before its transformed data is read.
        /// </summary>
        public IFigure Clone()
        {
            return new EllipticFigure(_bounds)
            {
                _ownTransform = _ownTransform,
                _counterclockwise = _counterclockwise
            };
        }


        bool IFigure.Flatten(Matrix3x2 worldTransform)
        {
            // Under the row-vector convention of System.Numerics, A * B applies A before B, so the
            // own transform acts first.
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
            if (!_pointsValid || _resTransform != Matrix3x2.Identity)
            {
                _resTransform = Matrix3x2.Identity;
                UpdatePoints(Matrix3x2.Identity);
                _pointsValid = true;
            }

            return !_collapsed;
        }

        void UpdatePoints(Matrix3x2 m)
        {
            var x = _bounds.X;
            var y = _bounds.Y;
            var w = _bounds.Width;
            var h = _bounds.Height;

            var x2 = x + w;
            var y2 = y + h;
            w /= 2f;
            h /= 2f;
            var cx = x + w;
            var cy = y + h;
            // Example: bounds (0, 0, 100, 50) give w = 50, h = 25, centre (50, 25), dx = 27.6 and
            // dy = 13.8, so the first default-order curve runs from (50, 0) via (77.6, 0) and
            // (100, 11.2) to (100, 25).
            var dx = w * CONTROLPOINT;
            var dy = h * CONTROLPOINT;

            PointF[] pts;

            // Both orders start and end at the top centre (cx, y), the twelfth point. The default
            // order reaches the right side first; the counterclockwise order reaches the left side
            // first.
            if (!_counterclockwise)
            {
                pts = new[] {
                    new PointF(cx + dx, y),
                    new PointF(x2, cy - dy),
                    new PointF(x2, cy),
                    new PointF(x2, cy + dy),
                    new PointF(cx + dx, y2),
                    new PointF(cx, y2),
                    new PointF(cx - dx, y2),
                    new PointF(x, cy + dy),
                    new PointF(x, cy),
                    new PointF(x, cy - dy),
                    new PointF(cx - dx, y),
                    new PointF(cx, y),
                };
            }
            else
            {
                pts = new[] {
                    new PointF(cx - dx, y),
                    new PointF(x, cy - dy),
                    new PointF(x, cy),
                    new PointF(x, cy + dy),
                    new PointF(cx - dx, y2),
                    new PointF(cx, y2),
                    new PointF(cx + dx, y2),
                    new PointF(x2, cy + dy),
                    new PointF(x2, cy),
                    new PointF(x2, cy - dy),
                    new PointF(cx + dx, y),
                    new PointF(cx, y),
                };
            }

            var points = new List<PointF>(65);
            // Seeds the list with the start point, which AppendDrawingPoints uses as the start of
            // the first curve.
            points.Add(pts[11].Transform(m));

            ((ISegment)new CubicBeziersSegment(pts)).AppendDrawingPoints(points, m);
            // The last curve ends back at the start point, so this drops the duplicate that would
            // close the ring twice.
            points.RemoveAt(points.Count - 1);

            // remove too close points
            var prev = points[0];
            // Walks backward, comparing each point with the last kept one. Starting prev at
            // points[0] also catches a final point that lands on the start.
            for (var i = points.Count - 1; i > 0; --i)
            {
                var p = points[i];
                if (!p.TooClose(prev))
                    prev = p;
                else
                    points.RemoveAt(i);
            }

            // After the loop, prev is the kept point now at index 1; it is dropped if it is too
            // close to the start.
            if (points.Count > 1)
            {
                if (points[0].TooClose(prev))
                    points.RemoveAt(1);
            }
            // end remove of too close points

            if (_points != null && _points.Length == points.Count)
                points.CopyTo(_points);
            else
                _points = points.ToArray();

            var pt = _points[0];
            var minX = pt.X;
            var maxX = minX;
            var minY = pt.Y;
            var maxY = minY;
            var count = points.Count;
            _collapsed = count < 3;

            for (var i = 1; i < _points.Length; i++)
            {
                pt = _points[i];
                var pp = pt.X;
                // A single else-if is enough because min never exceeds max, so one value cannot
                // set both.
                if (minX > pp)
                    minX = pp;
                else if (maxX < pp)
                    maxX = pp;

                pp = pt.Y;
                if (minY > pp)
                    minY = pp;
                else if (maxY < pp)
                    maxY = pp;
            }

            _minX = minX;
            _maxX = maxX;
            _minY = minY;
            _maxY = maxY;
        }
    }
}
