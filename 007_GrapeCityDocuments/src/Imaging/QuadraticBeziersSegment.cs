/*
 * A segment holding a chain of quadratic Bézier curves, stored as (control point, end point)
 * pairs. It flattens them into the drawing point list one curve after another, each starting from
 * the last point already in the list.
 */
#nullable disable

using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    class QuadraticBeziersSegment : ISegment
    {
        #region fields

        private PointF[] _points;

        #endregion fields

        #region ctors

        public QuadraticBeziersSegment(PointF[] points)
        {
            _points = points;
        }
        #endregion ctors

        #region properties

        public PointF[] QuadraticBezierPoints => _points;

        #endregion properties

        #region ISegment

        /// <summary>
        /// Needs a non-empty array, because the chain's end is its last element.
        /// </summary>
        PointF ISegment.EndPoint => _points[_points.Length - 1];

        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints, Matrix3x2 matrix)
        {
            var points = _points;
            var p0 = drawingPoints[drawingPoints.Count - 1];
            // Points are read in pairs, so the length must be even; an odd length makes points[i +
            // 1] throw. For example, [c1, e1, c2, e2] yields the curves start→c1→e1 and e1→c2→e2,
            // and each appended end point becomes the next curve's start.
            for (int i = 0; i < points.Length; i += 2)
            {
                var p1 = U.Transform(points[i], matrix);
                var p2 = U.Transform(points[i + 1], matrix);
                U.RecursiveQuadraticBezier(drawingPoints, 0, p0.X, p0.Y, p1.X, p1.Y, p2.X, p2.Y);
                drawingPoints.Add(new PointF(p2.X, p2.Y));
                p0 = p2;
            }
        }

        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints)
        {
            var points = _points;
            var p0 = drawingPoints[drawingPoints.Count - 1];
            for (int i = 0; i < points.Length; i += 2)
            {
                var p1 = points[i];
                var p2 = points[i + 1];
                U.RecursiveQuadraticBezier(drawingPoints, 0, p0.X, p0.Y, p1.X, p1.Y, p2.X, p2.Y);
                drawingPoints.Add(new PointF(p2.X, p2.Y));
                p0 = p2;
            }
        }

        #endregion ISegment
    }
}
