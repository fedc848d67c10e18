/*
 * Holds a chain of cubic Bézier curves as flat triples of points (two control points, then an end
 * point) and turns them into polyline points, optionally through a matrix. Each curve starts where
 * the previous one ended; the first starts from the last point already in the caller's list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    internal class CubicBeziersSegment : ISegment
    {
        /// <summary>
        /// Length must be a multiple of three, or the loops index past the end. The array passed in
        /// is stored, not copied.
        /// </summary>
        readonly PointF[] _points;


        public CubicBeziersSegment(params PointF[] points)
        {
            _points = points;
        }

        public PointF[] CubicBezierPoints
        {
            get { return _points; }
        }

        PointF ISegment.EndPoint
        {
            get { return _points[_points.Length - 1]; }
        }

        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints, Matrix3x2 matrix)
        {
            var points = _points;
            // The list must be non-empty, because its last point is the start of the first curve.
            var prev = drawingPoints[drawingPoints.Count - 1];
            for (var i = 0; i < points.Length; i += 3)
            {
                PointF p1 = points[i + 0].Transform(matrix);
                PointF p2 = points[i + 1].Transform(matrix);
                PointF p3 = points[i + 2].Transform(matrix);

                U.RecursiveCubicBezier(drawingPoints, 0, prev.X, prev.Y, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
                drawingPoints.Add(p3);
                prev = p3;
            }
        }

        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints)
        {
            var points = _points;
            var prev = drawingPoints[drawingPoints.Count - 1];
            for (var i = 0; i < points.Length; i += 3)
            {
                PointF p1 = points[i + 0];
                PointF p2 = points[i + 1];
                PointF p3 = points[i + 2];

                U.RecursiveCubicBezier(drawingPoints, 0, prev.X, prev.Y, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y);
                drawingPoints.Add(p3);
                prev = p3;
            }
        }
    }
}
