/*
 * A path segment holding an array of points; both AppendDrawingPoints overloads copy them in order
 * into the caller's list, one passing each point and the matrix through U.Transform and one adding
 * them unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// GraphicsPath線分
    /// </summary>
    internal class LinesSegment: ISegment
    {
        private readonly PointF[] _points;
        /// <summary>
        /// When true, neither overload appends points[0]; EndPoint still reads the last element.
        /// </summary>
        private readonly bool _excludeFirst;

        /// <summary>
        /// 点列を指定して<see cref="LinesSegment"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public LinesSegment(PointF[] points, bool excludeFirst)
        {
            _points = points;
            _excludeFirst = excludeFirst;
        }
        PointF ISegment.EndPoint
        {
            // An empty array makes this throw IndexOutOfRangeException.
            get { return _points[_points.Length - 1]; }
        }
        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints, Matrix3x2 matrix)
        {
            var points = _points;
            // Starting at 1 drops the first point, so three points with excludeFirst true append
            // two.
            for (int i = _excludeFirst ? 1 : 0; i < points.Length; i++)
            {
                drawingPoints.Add(U.Transform(points[i], matrix));
            }
        }
        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints)
        {
            var points = _points;
            for (int i = _excludeFirst ? 1 : 0; i < points.Length; i++)
            {
                drawingPoints.Add(points[i]);
            }
        }
    }
}
