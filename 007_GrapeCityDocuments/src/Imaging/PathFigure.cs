/*
 * Flattens a figure made of a start point and a list of segments into a cached polygon, together
 * with its bounding box and an even count exposed as the figure's maximum number of intersections.
 * Each Flatten first composes the figure's own transform with the caller's. It rebuilds the points
 * only when that matrix differs from the cached one or Reverse has cleared the cache, and it
 * returns whether more than two points remain. A rebuild asks each segment to append drawing
 * points after the last point already in the list. It then drops points that U.TooClose flags,
 * applies any reversal and scans the turning angles between edges.
 */
#nullable disable

using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    class PathFigure : IFigure
    {
        #region fields

        private PointF _startPoint;
        private List<ISegment> _segments;
        /// <summary>
        /// _resTransform is the matrix the cached _points were built with, and each Flatten
        /// compares against it to decide whether to rebuild.
        /// </summary>
        private Matrix3x2 _ownTransform = Matrix3x2.Identity;
        private Matrix3x2 _resTransform = Matrix3x2.Identity;
        /// <summary>
        /// The same array is refilled in place when a rebuild yields the same number of points, so
        /// an array taken from TransformedPoints can change after a later Flatten.
        /// </summary>
        private PointF[] _points;
        private float _minX, _maxX, _minY, _maxY;
        /// <summary>
        /// Set to 0 for two or fewer points, otherwise to an even number of at least 2 taken from
        /// the turning-angle scan.
        /// </summary>
        private int _maxIntersections;

        private bool _closed;
        private bool _reverseOrder;
        /// <summary>
        /// When false, the next Flatten rebuilds regardless of the transform.
        /// </summary>
        private bool _pointsValid;

        #endregion fields

        #region ctors

        internal PathFigure(PointF startPoint)
        {
            _startPoint = startPoint;
        }

        #endregion
        #region properties

        internal PointF StartPoint => _startPoint;

        internal List<ISegment> Segments
        {
            get { return _segments; }
            set { _segments = value; }
        }

        public bool Closed
        {
            get { return _closed; }
            set { _closed = value; }
        }

        public Matrix3x2 Transform
        {
            get { return _ownTransform; }
            // Setting the transform does not clear _pointsValid. The next Flatten still rebuilds,
            // because the combined matrix no longer matches _resTransform.
            set { _ownTransform = value; }
        }

        #endregion

        #region IFigure

        int IFigure.MaxIntersections => _maxIntersections;

        PointF[] IFigure.TransformedPoints => _points;

        float IFigure.TransformedMinX => _minX;
        float IFigure.TransformedMaxX => _maxX;
        float IFigure.TransformedMinY => _minY;
        float IFigure.TransformedMaxY => _maxY;

        #endregion

        #region public

        /// <summary>
        /// The clone refers to the same segments list object, not a copy, and holds no cached
        /// points, so its first Flatten rebuilds them.
        /// </summary>
        public IFigure Clone()
        {
            return new PathFigure(_startPoint)
            {
                _segments = _segments,
                _ownTransform = _ownTransform,
                _closed = _closed,
                _reverseOrder = _reverseOrder,
            };
        }

        /// <summary>
        /// Toggling twice restores the original order; either way the cache is invalidated.
        /// </summary>
        public void Reverse()
        {
            _reverseOrder = !_reverseOrder;
            _pointsValid = false;
        }

        bool IFigure.Flatten(Matrix3x2 worldTransform)
        {
            // With System.Numerics row-vector matrices, own * world applies the figure's own
            // transform first and then the world transform.
            worldTransform = _ownTransform * worldTransform;
            if (!_pointsValid || _resTransform != worldTransform)
            {
                _resTransform = worldTransform;
                UpdatePoints(worldTransform);
                _pointsValid = true;
            }

            return _maxIntersections > 0;
        }

        /// <summary>
        /// This overload uses the segment points as they stand and does not apply _ownTransform. It
        /// caches its result under the identity matrix.
        /// </summary>
        bool IFigure.Flatten()
        {
            if (!_pointsValid || _resTransform != Matrix3x2.Identity)
            {
                _resTransform = Matrix3x2.Identity;
                UpdatePoints();
                _pointsValid = true;
            }

            return _maxIntersections > 0;
        }

        #endregion

        #region implementation

        private void UpdatePoints(Matrix3x2 m)
        {
            // The start point is transformed here because each segment reads the last list entry
            // as its own start, so the list must already hold transformed points.
            List<PointF> pts = new List<PointF> { U.Transform(_startPoint, m) };
            if (_segments != null)
            {
                for (int i = 0, n = _segments.Count; i < n; i++)
                {
                    _segments[i].AppendDrawingPoints(pts, m);
                }
            }

            // A backward pass drops near-duplicates: each point from ndx down to index 1 is
            // compared with the last kept point p and removed when U.TooClose is true. For a
            // closed figure p starts as the start point, so a final point that repeats it is
            // dropped. For an open figure the end point is always kept and the scan starts just
            // before it. Index 0 is never removed here.
            int ndx = pts.Count - 1;
            var p = _closed ? pts[0] : pts[ndx--];
            for (int i = ndx; i > 0; i--)
            {
                var p1 = pts[i];
                if (!U.TooClose(p1, p))
                {
                    p = p1;
                }
                else
                {
                    pts.RemoveAt(i);
                }
            }

            // p is now the entry at index 1, and if it is too close to the start it is removed
            // instead of the start.
            if (pts.Count > 1 && U.TooClose(pts[0], p))
            {
                pts.RemoveAt(1);
            }

            int count = pts.Count;
            bool hasMore = count > 2;
            // A closed figure with more than two points keeps its start first and reverses the
            // rest, so [A,B,C,D] becomes [A,D,C,B]. Every other figure is fully reversed.
            if (_reverseOrder)
            {
                if (_closed & hasMore)
                {
                    pts.Reverse(1, count - 1);
                }
                else
                {
                    pts.Reverse(0, count);
                }
            }

            var points = _points;
            if (points != null && points.Length == count)
            {
                pts.CopyTo(points, 0);
            }
            else
            {
                _points = points = pts.ToArray();
            }

            p = points[0];
            float minX = p.X, maxX = minX;
            float minY = p.Y, maxY = minY;
            // Two or fewer points give a count of 0, and the bounds cover only the points present.
            if (!hasMore)
            {
                _maxIntersections = 0;
                if (count == 2)
                {
                    p = points[1];
                    minX = System.Math.Min(minX, p.X);
                    maxX = System.Math.Max(maxX, p.X);
                    minY = System.Math.Min(minY, p.Y);
                    maxY = System.Math.Max(maxY, p.Y);
                }
            }
            else
            {
                // prevAngle is the direction of the first edge, from points[0] to points[1]. prevY
                // is reused for X values. The else-if bound updates are enough, because a value
                // below the current minimum cannot also exceed the current maximum.
                var p1 = points[1];
                var prevY = p1.Y;
                var prevAngle = (float)System.Math.Atan2((prevY - p.Y), p1.X - p.X);
                if (minY > prevY) minY = prevY;
                else if (maxY < prevY) maxY = prevY;
                prevY = p1.X;
                if (minX > prevY) minX = prevY;
                else if (maxX < prevY) maxX = prevY;

                int dirCount = 1;
                float curAng = 0;
                int curDir = 0;
                // For a closed figure, the turn at the start point, from the closing edge (last
                // point to points[0]) into the first edge, seeds the current direction when it is
                // at least 0.0001 radians.
                if (_closed)
                {
                    var pLast = points[points.Length - 1];
                    float ang = (float)(prevAngle - System.Math.Atan2((p.Y - pLast.Y), (p.X - pLast.X)));
                    if (ang > System.Math.PI)
                    {
                        ang = (float)(ang - (System.Math.PI * 2));
                    }
                    else if (ang < -System.Math.PI)
                    {
                        ang = (float)(ang + (System.Math.PI * 2));
                    }
                    if (System.Math.Abs(ang) >= 0.0001f)
                    {
                        curDir = ang > 0 ? 1 : -1;
                        curAng = ang;
                        dirCount++;
                    }
                }

                for (int i = 2; i < points.Length; i++)
                {
                    p = points[i];
                    prevY = p.Y;
                    var angle = (float)System.Math.Atan2((prevY - p1.Y), (p.X - p1.X));
                    p1 = p;
                    if (minY > prevY) minY = prevY;
                    else if (maxY < prevY) maxY = prevY;
                    prevY = p.X;
                    if (minX > prevY) minX = prevY;
                    else if (maxX < prevY) maxX = prevY;
                    float rotAngle = angle - (float)prevAngle;
                    // Turn differences are wrapped into [-π, π], so a turn across the atan2 seam
                    // at ±π is measured the short way round.
                    if (rotAngle > System.Math.PI)
                    {
                        rotAngle = (float)(rotAngle - (System.Math.PI * 2));
                    }
                    else if (rotAngle < -System.Math.PI)
                    {
                        rotAngle = (float)(rotAngle + (System.Math.PI * 2));
                    }
                    else if (System.Math.Abs(rotAngle) < 0.0001f)
                    {
                        continue;
                    }

                    int dir = rotAngle > 0 ? 1 : -1;
                    // dirCount grows each time the sign of the turn flips. It also grows when
                    // turning in one direction adds up past about π, which starts a new layer with
                    // curDir reset to 0.
                    if (dir != curDir)
                    {
                        curDir = dir;
                        curAng = rotAngle;
                        dirCount++;
                    }
                    else
                    {
                        curAng += rotAngle;
                        if (System.Math.Abs(curAng) > (System.Math.PI - 0.00005f))
                        {
                            curDir = 0;  // start new layer
                            curAng = 0;
                            dirCount++;
                        }
                    }
                    prevAngle = angle;
                }
                // Since - binds tighter than &, this is (dirCount+1) & 0x7FFFFFFE, which rounds
                // dirCount+1 down to an even number (dirCount 2 gives 2, dirCount 3 gives 4). For
                // the closed square (0,0),(1,0),(1,1),(0,1), the start turn makes dirCount 2. The
                // next turn brings the running angle to π and starts a layer, making 3. The last
                // turn makes 4, so the result is 4.
                _maxIntersections = (dirCount + 1) & int.MaxValue - 1;
            }
            _minX = minX;
            _maxX = maxX;
            _minY = minY;
            _maxY = maxY;
        }

        /// <summary>
        /// Runs the same algorithm as UpdatePoints(Matrix3x2), except that the start point is not
        /// transformed and the segments' matrix-free AppendDrawingPoints is called.
        /// </summary>
        private void UpdatePoints()
        {
            List<PointF> pts = new List<PointF> { _startPoint };
            if (_segments != null)
            {
                for (int i = 0, n = _segments.Count; i < n; i++)
                {
                    _segments[i].AppendDrawingPoints(pts);
                }
            }

            int ndx = pts.Count - 1;
            var p = _closed ? pts[0] : pts[ndx--];
            for (int i = ndx; i > 0; i--)
            {
                var p1 = pts[i];
                if (!U.TooClose(p1, p))
                {
                    p = p1;
                }
                else
                {
                    pts.RemoveAt(i);
                }
            }

            if (pts.Count > 1 && U.TooClose(pts[0], p))
            {
                pts.RemoveAt(1);
            }

            int count = pts.Count;
            bool hasMore = count > 2;
            if (_reverseOrder)
            {
                if (_closed & hasMore)
                {
                    pts.Reverse(1, count - 1);
                }
                else
                {
                    pts.Reverse(0, count);
                }
            }

            var points = _points;
            if (points != null && points.Length == count)
            {
                pts.CopyTo(points, 0);
            }
            else
            {
                _points = points = pts.ToArray();
            }

            p = points[0];
            float minX = p.X, maxX = minX;
            float minY = p.Y, maxY = minY;
            if (!hasMore)
            {
                _maxIntersections = 0;
                if (count == 2)
                {
                    p = points[1];
                    minX = System.Math.Min(minX, p.X);
                    maxX = System.Math.Max(maxX, p.X);
                    minY = System.Math.Min(minY, p.Y);
                    maxY = System.Math.Max(maxY, p.Y);
                }
            }
            else
            {
                var p1 = points[1];
                var prevY = p1.Y;
                var prevAngle = (float)System.Math.Atan2((prevY - p.Y), p1.X - p.X);
                if (minY > prevY) minY = prevY;
                else if (maxY < prevY) maxY = prevY;
                prevY = p1.X;
                if (minX > prevY) minX = prevY;
                else if (maxX < prevY) maxX = prevY;

                int dirCount = 1;
                float curAng = 0;
                int curDir = 0;
                if (_closed)
                {
                    var pLast = points[points.Length - 1];
                    float ang = (float)(prevAngle - System.Math.Atan2((p.Y - pLast.Y), (p.X - pLast.X)));
                    if (ang > System.Math.PI)
                    {
                        ang = (float)(ang - (System.Math.PI * 2));
                    }
                    else if (ang < -System.Math.PI)
                    {
                        ang = (float)(ang + (System.Math.PI * 2));
                    }
                    if (System.Math.Abs(ang) >= 0.0001f)
                    {
                        curDir = ang > 0 ? 1 : -1;
                        curAng = ang;
                        dirCount++;
                    }
                }

                for (int i = 2; i < points.Length; i++)
                {
                    p = points[i];
                    prevY = p.Y;
                    var angle = (float)System.Math.Atan2((prevY - p1.Y), (p.X - p1.X));
                    p1 = p;
                    if (minY > prevY) minY = prevY;
                    else if (maxY < prevY) maxY = prevY;
                    prevY = p.X;
                    if (minX > prevY) minX = prevY;
                    else if (maxX < prevY) maxX = prevY;
                    float rotAngle = angle - (float)prevAngle;
                    if (rotAngle > System.Math.PI)
                    {
                        rotAngle = (float)(rotAngle - (System.Math.PI * 2));
                    }
                    else if (rotAngle < -System.Math.PI)
                    {
                        rotAngle = (float)(rotAngle + (System.Math.PI * 2));
                    }
                    else if (System.Math.Abs(rotAngle) < 0.0001f)
                    {
                        continue;
                    }

                    int dir = rotAngle > 0 ? 1 : -1;
                    if (dir != curDir)
                    {
                        curDir = dir;
                        curAng = rotAngle;
                        dirCount++;
                    }
                    else
                    {
                        curAng += rotAngle;
                        if (System.Math.Abs(curAng) > (System.Math.PI - 0.00005f))
                        {
                            curDir = 0;  // start new layer
                            curAng = 0;
                            dirCount++;
                        }
                    }
                    prevAngle = angle;
                }
                _maxIntersections = (dirCount + 1) & int.MaxValue - 1;
            }
            _minX = minX;
            _maxX = maxX;
            _minY = minY;
            _maxY = maxY;
        }

        #endregion
    }
}
