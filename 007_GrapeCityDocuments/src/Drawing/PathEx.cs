/*
 * Buffers the segments of each figure in memory and replays them into the sink of a wrapped IPath
 * when the figure ends, so a figure that ends with no segments never reaches the path. The
 * constructor opens the sink. Callers then call BeginFigure, add lines, Béziers or arcs, finish
 * with EndFigure or CancelFigure, repeat this for each figure, and call Close at the end.
 * GetBounds asks the path itself, but only after at least one figure has been written. Dispose
 * releases the sink and then the path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Common;
using C1.Win.Document.Util;
using C1.Win.Interop;

namespace GrapeCity.Documents.Drawing
{
	internal partial class PathEx : IDisposable
	{

		#region fields
		/// <summary>
		/// Holds the pending segments of the current figure; EndFigure empties it after the replay,
		/// and CancelFigure empties it without writing anything.
		/// </summary>
		private List<IPathSegment> _segments = new List<IPathSegment>();
		private PointF _startPoint;
		private bool _figureStarted;
		/// <summary>
		/// Becomes true once any non-empty figure reaches the sink; until then GetBounds returns
		/// RectangleF.Empty.
		/// </summary>
		private bool _figuresAdded;
		private bool _isClosed;
		#endregion fields

		#region ctors
		public PathEx(IPath path)
		{
			Path = path;
			PathSink = path.Open();
		}

		~PathEx()
		{
			Dispose(false);
		}
		#endregion ctors
		
		#region public

		/// <summary>
		/// Only the explicit Dispose call releases anything; the finalizer passes false, so it does
		/// nothing. The null check on PathSink turns a second Dispose into a no-op.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (disposing && PathSink != null)
			{
				PathSink.Dispose();
				PathSink = null;
				Path.Dispose();
				Path = null;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion public

		#region internal

		public IPath Path;
		public IPathSink PathSink;

		public bool IsClosed
		{
			get
			{
				return _isClosed;
			}
		}

		public bool FigureStarted
		{
			get
			{
				return _figureStarted;
			}
		}

		public bool FigureHasSegments
		{
			get
			{
				return _segments.Count > 0;
			}
		}
		
		public void Close()
		{
			// The guard makes sure the sink is closed at most once, however often Close is called.
			if (!_isClosed)
			{
				PathSink.Close();
				_isClosed = true;
			}
		}

		public RectangleF GetBounds(Matrix3x2 worldTransform)
		{
			if (_figuresAdded)
			{
				var r = Path.GetBounds(worldTransform.ToC1Matrix());
				return new RectangleF((float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);
			}
			return RectangleF.Empty;
		}

		public void SetFillMode(FillMode fillMode)
		{
			PathSink.SetFillMode((C1.Win.Document.Util.FillMode)fillMode);
		}

		/// <summary>
		/// Only records the start point; the sink's BeginFigure is deferred to EndFigure and is
		/// called only if segments were added. Segments that are already pending are not cleared
		/// here.
		/// </summary>
		public void BeginFigure(PointF point)
		{
			_startPoint = point;
			_figureStarted = true;
		}

		public void EndFigure(FigureEnd figureEnd)
		{
			var count = _segments.Count;
			if (count > 0)
			{
				PathSink.BeginFigure(_startPoint.ToC1Point(), C1.Win.Document.Util.FigureBegin.Filled);
				// Segments are dispatched by runtime type in the order they were added; an
				// IPathSegment of any other type is skipped without error.
				for (var i = 0; i < count; i++)
				{
					var segment = _segments[i];
					var lineSegment = segment as LinePathSegment;
					if (lineSegment != null)
					{
						PathSink.AddLine(lineSegment.PointTo.ToC1Point());
					}
					else
					{
						var cubicBezier = segment as CubicBezierPathSegment;
						if (cubicBezier != null)
						{
							PathSink.AddBeizer(cubicBezier.P1.ToC1Point(), cubicBezier.P2.ToC1Point(), cubicBezier.EndPoint.ToC1Point());
						}
						else
						{
							var quadraticBezier = segment as QuadraticBezierPathSegment;
							if (quadraticBezier != null)
							{
								PathSink.AddQuadraticBeizer(quadraticBezier.P1.ToC1Point(), quadraticBezier.EndPoint.ToC1Point());
							}
							else
							{
								var arc = segment as ArcPathSegment;
								if (arc != null)
								{
									PathSink.AddArc(arc.ArcSegment.ToC1ArcSegment());
								}
							}
						}
					}
				}
				PathSink.EndFigure((C1.Win.Document.Util.FigureEnd)figureEnd);
				_figuresAdded = true;
				_segments.Clear();
			}
			_figureStarted = false;
		}

		public void CancelFigure()
		{
			_segments.Clear();
			_figureStarted = false;
		}

		public void AddArc(ArcSegment arcSegment)
		{
			_segments.Add(new ArcPathSegment { ArcSegment = arcSegment });
		}

		public void AddLine(PointF pointTo)
		{
			_segments.Add(new LinePathSegment { PointTo = pointTo });
		}

		public void AddBezier(PointF p1, PointF p2, PointF endPoint)
		{
			_segments.Add(new CubicBezierPathSegment { P1 = p1, P2 = p2, EndPoint = endPoint });
		}

		public void AddQuadraticBezier(PointF p1, PointF endPoint)
		{
			_segments.Add(new QuadraticBezierPathSegment { P1 = p1, EndPoint = endPoint });
		}
		#endregion

		#region path segments
		class LinePathSegment : IPathSegment
		{
			public PointF PointTo;
		}

		class CubicBezierPathSegment : IPathSegment
		{
			public PointF P1;
			public PointF P2;
			public PointF EndPoint;
		}

		class QuadraticBezierPathSegment : IPathSegment
		{
			public PointF P1;
			public PointF EndPoint;
		}

		class ArcPathSegment : IPathSegment
		{
			public ArcSegment ArcSegment;
		}
		#endregion path segments
	}
}
