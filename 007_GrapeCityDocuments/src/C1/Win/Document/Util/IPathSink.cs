/*
 * Builds vector paths. IPath.Open returns an IPathSink that takes a fill mode and figures, each
 * started with BeginFigure and finished with EndFigure, with line, arc and Bézier segments between
 * them. GetBounds measures the path after applying a matrix.
 */
using System;
using System.ComponentModel;
using C1.Win.Interop;

namespace C1.Win.Document.Util
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IPath:IDisposable
	{
		IPathSink Open();
		Rect GetBounds(Matrix matrix);
	}


	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IPathSink:IDisposable
	{
		void SetFillMode(FillMode fillMode);

		void BeginFigure(Point point, FigureBegin figureBegin);

		void EndFigure(FigureEnd figureEnd);

		void AddArc(ArcSegment arcSegment);

		void AddLine(Point pointTo);

		void AddBeizer(Point p1, Point p2, Point endPoint);

		/// <summary>
		/// Takes a control point and an end point.
		/// </summary>
		void AddQuadraticBeizer(Point p1, Point p2);

		void Close();
	}

}
