/*
 * A straight path segment stored as its end point only; its start is wherever the preceding
 * segment ended, so each call adds exactly one point to the caller's list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// GraphicsPath線分
    /// </summary>
    internal class LineSegment: ISegment
    {
        private PointF _endPoint;

        /// <summary>
        /// 終点を指定して<see cref="LineSegment"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public LineSegment(PointF endPoint)
        {
            _endPoint = endPoint;
        }
        PointF ISegment.EndPoint
        {
            get { return _endPoint; }
        }
        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints, Matrix3x2 matrix)
        {
            // The end point goes through U.Transform with the matrix; the overload below adds it
            // unchanged.
            drawingPoints.Add(U.Transform(_endPoint, matrix));
        }
        void ISegment.AppendDrawingPoints(List<PointF> drawingPoints)
        {
            drawingPoints.Add(_endPoint);
        }
    }
}
