using System;
using C1.Win.Interop;
using SkiaSharp;

namespace C1.Win.Document.Util
{
	/// <summary>
	/// A path of <see cref="C1Graphics"/>: a SkiaSharp path filled through its sink.
	/// </summary>
	internal class SkiaPath : IPath, IPathSink
	{
		public SKPath Path { get; private set; } = new SKPath();

		public IPathSink Open()
		{
			return this;
		}

		public Rect GetBounds(Matrix matrix)
		{
			using (var p = new SKPath(Path))
			{
				p.Transform(new SKMatrix((float)matrix.M11, (float)matrix.M21, (float)matrix.OffsetX, (float)matrix.M12, (float)matrix.M22, (float)matrix.OffsetY, 0, 0, 1));
				var b = p.Bounds;
				return new Rect(b.Left, b.Top, b.Width, b.Height);
			}
		}

		public void SetFillMode(FillMode fillMode)
		{
			Path.FillType = fillMode == FillMode.Winding ? SKPathFillType.Winding : SKPathFillType.EvenOdd;
		}

		public void BeginFigure(Point point, FigureBegin figureBegin)
		{
			Path.MoveTo((float)point.X, (float)point.Y);
		}

		public void EndFigure(FigureEnd figureEnd)
		{
			if (figureEnd == FigureEnd.Closed)
				Path.Close();
		}

		public void AddArc(ArcSegment arcSegment)
		{
			Path.ArcTo((float)arcSegment.Size.Width, (float)arcSegment.Size.Height, arcSegment.RotationAngle,
				arcSegment.ArcSize == ArcSize.Large ? SKPathArcSize.Large : SKPathArcSize.Small,
				arcSegment.SweepDirection == SweepDirection.Clockwise ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise,
				(float)arcSegment.Point.X, (float)arcSegment.Point.Y);
		}

		public void AddLine(Point pointTo)
		{
			Path.LineTo((float)pointTo.X, (float)pointTo.Y);
		}

		public void AddBeizer(Point p1, Point p2, Point endPoint)
		{
			Path.CubicTo((float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y, (float)endPoint.X, (float)endPoint.Y);
		}

		public void AddQuadraticBeizer(Point p1, Point p2)
		{
			Path.QuadTo((float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y);
		}

		/// <summary>
		/// Finishing the sink keeps the path.
		/// </summary>
		public void Close()
		{
		}

		/// <summary>
		/// Serves both the path and its sink, which PathEx disposes separately; the SkiaSharp path
		/// is left to its finalizer so that a closed sink keeps the path usable.
		/// </summary>
		void IDisposable.Dispose()
		{
		}
	}
}
