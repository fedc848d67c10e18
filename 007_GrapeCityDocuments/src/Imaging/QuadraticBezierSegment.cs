/*
 * A segment that flattens one quadratic Bézier curve into the drawing point list. The curve runs
 * from the previous point, through control point _p2, to end point _p3.
 */
#nullable disable

using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    class QuadraticBezierSegment : ISegment
    {
        #region fields

        private PointF _p2;
        private PointF _p3;

        #endregion fields

        #region ctors

        public QuadraticBezierSegment(PointF p2, PointF p3)
        {
            _p2 = p2;
            _p3 = p3;
        }

        #endregion ctors

        #region ISegment
        PointF ISegment.EndPoint => _p3;

        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints, Matrix3x2 matrix)
        {
            // The curve starts at the last point already in the list, so the list must not be
            // empty. In this overload that point must already be transformed, because only _p2 and
            // _p3 are transformed here.
            var p1 = drawingPoints[drawingPoints.Count - 1];
            var p2 = U.Transform(_p2, matrix);
            var p3 = U.Transform(_p3, matrix);

            U.RecursiveQuadraticBezier(drawingPoints, 0, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
            // Appending the end point after U.RecursiveQuadraticBezier returns means the list
            // always ends at _p3, which the next segment reads as its start.
            drawingPoints.Add(new PointF(p3.X, p3.Y));
        }

        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints)
        {
            var p1 = drawingPoints[drawingPoints.Count - 1];
            var p2 = _p2;
            var p3 = _p3;

            U.RecursiveQuadraticBezier(drawingPoints, 0, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
            drawingPoints.Add(new PointF(p3.X, p3.Y));
        }

        #endregion ISegment
    }
}
