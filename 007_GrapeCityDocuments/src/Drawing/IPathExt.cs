/*
 * Extension methods that add a whole ellipse or rectangle to a PathEx as one figure, ended with
 * the caller's FigureEnd.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Drawing
{
  static class IPathExt
  {
    public static void AddEllipse(this PathEx path, RectangleF bounds, FigureEnd figureEnd)
    {
      // The ellipse is two half arcs, from the left midpoint to the right and back, because one
      // arc whose start and end coincide describes no curve.
      path.BeginFigure(new PointF(bounds.X, bounds.Y + bounds.Height / 2));
      ArcSegment segment = new ArcSegment();
      segment.ArcSize = ArcSize.Small;
      segment.Point = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
      segment.RotationAngle = 0;
      segment.Size = new SizeF(bounds.Width / 2, bounds.Height / 2);
      segment.SweepDirection = SweepDirection.Clockwise;
      path.AddArc(segment);
      segment.Point = new PointF(bounds.X, bounds.Y + bounds.Height / 2);
      segment.SweepDirection = SweepDirection.Clockwise;
      path.AddArc(segment);
      path.EndFigure(figureEnd);
    }

    public static void AddRect(this PathEx path, RectangleF bounds, FigureEnd figureEnd)
    {
      // Corners run top-left, top-right, bottom-right, bottom-left; no line is added back to the
      // start.
      path.BeginFigure(new PointF(bounds.Left, bounds.Top));
      path.AddLine(new PointF(bounds.Right, bounds.Top));
      path.AddLine(new PointF(bounds.Right, bounds.Bottom));
      path.AddLine(new PointF(bounds.Left, bounds.Bottom));
      path.EndFigure(figureEnd);
    }
  }
}
