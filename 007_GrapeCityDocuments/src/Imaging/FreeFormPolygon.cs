/*
 * Turns a caller-supplied point list into a closed polygon in transformed coordinates, caches it
 * with its bounds, and estimates how many times a straight line can cross it. Setting Points,
 * calling Reverse or calling Invalidate marks the cache stale. Flatten rebuilds the cache through
 * UpdatePoints when it is stale or when the combined own-and-world transform changes. UpdatePoints
 * drops near-duplicate points, then walks the vertices to collect bounds and count turns, and
 * MaxIntersections is derived from that count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Imaging.Localization;

namespace GrapeCity.Documents.Imaging
{
    internal class FreeFormPolygon : IFigure
    {
        /// <summary>
        /// The caller's array, kept by reference. Changes made to it in place take effect only
        /// after Invalidate.
        /// </summary>
        PointF[] _points;
        /// <summary>
        /// Transformed, deduplicated copy. It is reused when the count matches, so an array
        /// obtained from TransformedPoints changes on later Flatten calls.
        /// </summary>
        PointF[] _transPoints;

        Matrix3x2 _ownTransform = Matrix3x2.Identity;
        Matrix3x2 _resTransform = Matrix3x2.Identity;
        float _minX;
        float _maxX;
        float _minY;
        float _maxY;
        /// <summary>
        /// Always even, and zero when fewer than three distinct points remain.
        /// </summary>
        int _maxIntersections;

        bool _reverseOrder;
        bool _pointsValid;


        public FreeFormPolygon(params PointF[] points)
        {
            if (points == null)
                throw new ArgumentNullException("points");
            // Fewer than three points cannot form a polygon. The array itself is stored without
            // copying.
            if (points.Length < 3)
                throw new System.Exception(Strings.FreeFormHasNoPoints);
            _points = points;
        }

        public PointF[] Points
        {
            get
            {
                return _points;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Points");
                if (value.Length < 3)
                    throw new System.Exception(Strings.FreeFormHasNoPoints);
                _points = value;
                _pointsValid = false;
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
                // No invalidation is needed here, because Flatten detects a changed transform by
                // comparison.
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

        int IFigure.MaxIntersections
        {
            get
            {
                return _maxIntersections;
            }
        }

        PointF[] IFigure.TransformedPoints
        {
            get
            {
                return _transPoints;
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
        /// Only flags the order change; the points are rebuilt lazily on the next Flatten.
        /// </summary>
        /// <summary>
        /// The copy shares the point array, like the constructor, and keeps the transform and order.
        /// </summary>
        public IFigure Clone()
        {
            return new FreeFormPolygon(_points)
            {
                _ownTransform = _ownTransform,
                _reverseOrder = _reverseOrder,
            };
        }

        public void Reverse()
        {
            _reverseOrder = !_reverseOrder;
            _pointsValid = false;
        }

        bool IFigure.Flatten(Matrix3x2 worldTransform)
        {
            worldTransform = _ownTransform * worldTransform;

            if (!_pointsValid || _resTransform != worldTransform)
            {
                _resTransform = worldTransform;
                UpdatePoints(worldTransform);
                _pointsValid = true;
            }

            // False when the polygon collapsed to fewer than three points.
            return _maxIntersections > 0;
        }

        bool IFigure.Flatten()
        {
            if (!_pointsValid || _resTransform != Matrix3x2.Identity)
            {
                _resTransform = Matrix3x2.Identity;
                UpdatePoints(Matrix3x2.Identity);
                _pointsValid = true;
            }

            return _maxIntersections > 0;
        }

        /// <summary>
        /// Needed after the shared points array is edited in place, since no setter sees that
        /// change.
        /// </summary>
        public void Invalidate()
        {
            _pointsValid = false;
        }


        void UpdatePoints(Matrix3x2 m)
        {
            var pts = _points;
            var points = new List<PointF>(pts.Length);

            // The first point stays first in both orders; reversal walks the rest from the end
            // down to index 1.
            PointF prev = pts[0].Transform(m);
            points.Add(prev);

            if (!_reverseOrder)
            {
                for (var i = 1; i < pts.Length; i++)
                {
                    PointF p = pts[i].Transform(m);
                    // A point too close to the last kept one is skipped, so a run of
                    // near-duplicates collapses to its first point.
                    if (!prev.TooClose(p))
                    {
                        points.Add(p);
                        prev = p;
                    }
                }
            }
            else
            {
                for (var i = pts.Length - 1; i > 0; i--)
                {
                    PointF p = pts[i].Transform(m);
                    if (!prev.TooClose(p))
                    {
                        points.Add(p);
                        prev = p;
                    }
                }
            }

            var cnt = points.Count;
            // Drops the last kept point when it sits on the first, because the polygon closes back
            // to the first point anyway.
            if (cnt > 1 && points[0].TooClose(prev))
            {
                points.RemoveAt(cnt - 1);
                --cnt;
            }

            if (_transPoints != null && _transPoints.Length == points.Count)
                points.CopyTo(_transPoints);
            else
                _transPoints = points.ToArray();

            pts = _transPoints;

            prev = pts[0];
            var minX = prev.X;
            var maxX = minX;
            var minY = prev.Y;
            var maxY = minY;

            // One or two points enclose no area, but the bounds still cover both points.
            if (cnt < 3)
            {
                _maxIntersections = 0;

                if (cnt == 2)
                {
                    var pp = pts[1];
                    minX = Math.Min(minX, pp.X);
                    maxX = Math.Max(maxX, pp.X);
                    minY = Math.Min(minY, pp.Y);
                    maxY = Math.Max(maxY, pp.Y);
                }
            }
            else
            {
                // Starts from the closing edge (last point to first point), so the turn at the
                // first vertex is measured too.
                var first = pts[pts.Length - 1];
                var prevAng = (float)Math.Atan2(prev.Y - first.Y, prev.X - first.X);

                // find max possible intersections of the straight line and the polygon
                // by computing the number of intersections of the ray originated at
                // _ALMOST_ an arbitrary point of the line (we pick the first point of
                // the line from the polygon) which is directed at angle of the line,
                // and the polygon itself

                var numIntersects = 1; // normally there are 2 intersection, each represented as 1
                var sumAngles = 0f;
                var lastDirStep = 0;
                for (var i = 1; i < pts.Length; i++)
                {
                    first = pts[i];
                    // ang holds a coordinate here, not an angle, until fromPrevAng is computed.
                    var ang = first.Y;

                    if (minY > ang)
                        minY = ang;
                    else if (maxY < ang)
                        maxY = ang;

                    ang = first.X;
                    if (minX > ang)
                        minX = ang;
                    else if (maxX < ang)
                        maxX = ang;

                    var fromPrevAng = (float)Math.Atan2(first.Y - prev.Y, first.X - prev.X);
                    prev = first;

                    // Turn angle at the vertex, wrapped into [-π, π]. Near-zero turns (collinear
                    // points) are skipped and leave prevAng unchanged.
                    var diff = fromPrevAng - prevAng;
                    if (diff > 3.1415927f)
                        diff -= 6.2831855f;
                    else if (diff < -3.1415927f)
                        diff += 6.2831855f;
                    else if (Math.Abs(diff) < 0.0001f)
                        continue;

                    var dir = diff > 0 ? 1 : -1;
                    // A change in turning direction starts a new run and counts one more possible
                    // crossing.
                    if (dir != lastDirStep)
                    {
                        lastDirStep = dir;
                        sumAngles = diff;
                        ++numIntersects;
                    }
                    else
                    {
                        sumAngles += diff;
                        // A run that turns the same way by more than about half a revolution also
                        // counts as a new crossing. Setting lastDirStep to 0 makes the next turn
                        // start a fresh run.
                        if (Math.Abs(sumAngles) > 3.1415427f)
                        {
                            // restart new turn
                            lastDirStep = 0;
                            sumAngles = 0;
                            ++numIntersects;
                        }
                    }

                    prevAng = fromPrevAng;
                }

                // Adding one and clearing the low bit rounds up to an even count: 1 gives 2, 2
                // gives 2, 3 gives 4. Example: the triangle (0,0), (10,0), (0,10) starts at
                // prevAng -π/2, turns π/2 (count 2), then turns 3π/4 (sum 5π/4 > π, count 3),
                // giving 4.
                _maxIntersections = (numIntersects + 1) & 0x7FFFFFFE;
            }

            _minX = minX;
            _maxX = maxX;
            _minY = minY;
            _maxY = maxY;
        }
    }
}
