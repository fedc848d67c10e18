/*
 * Flattens a cubic Bezier segment into drawing points: the start point is the last point already
 * in the list, the three stored points are the control points and end, and both overloads append
 * the approximating points followed by the exact end point.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Imaging
{
  internal class CubicBezierSegment : ISegment
  {
    PointF _p2, _p3, _p4;

    public CubicBezierSegment(PointF p2, PointF p3, PointF p4)
    {
      _p2 = p2;
      _p3 = p3;
      _p4 = p4;
    }

    PointF ISegment.EndPoint => _p4;

    void ISegment.AppendDrawingPoints(List<PointF> drawingPoints, Matrix3x2 matrix)
    {
      // The list must already hold at least one point; an empty list makes this index throw.
      PointF p1 = drawingPoints[drawingPoints.Count - 1];
      PointF p2 = U.Transform(_p2, matrix);
      PointF p3 = U.Transform(_p3, matrix);
      PointF p4 = U.Transform(_p4, matrix);
      U.RecursiveCubicBezier(drawingPoints, 0, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y);
      //avoid rounding errors that might appear while doing the transform
      drawingPoints.Add(p4);
    }

    void ISegment.AppendDrawingPoints(List<PointF> drawingPoints)
    {
      PointF p1 = drawingPoints[drawingPoints.Count - 1];
      U.RecursiveCubicBezier(drawingPoints, 0, p1.X, p1.Y, _p2.X, _p2.Y, _p3.X, _p3.Y, _p4.X, _p4.Y);
      drawingPoints.Add(_p4);
    }
  }
}
