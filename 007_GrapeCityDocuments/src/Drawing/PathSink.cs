using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Drawing
{
	/// <summary>
	/// Contains the geometry of a path object, including its fill mode.
	/// </summary>
	enum FillMode
	{
		/// <summary>
		/// A mode that determines whether a point is in the fill region 
		/// by drawing a ray from that point to infinity in any direction, 
		/// and counting the number of path segments within the given shape 
		/// that the ray crosses. If this number is odd, the point is inside; 
		/// if even, the point is outside.
		/// </summary>
		Alternate = 0,

		/// <summary>
		/// A mode that determines whether a point is in the fill region 
		/// by drawing a ray from that point to infinity in any direction 
		/// and then examining the places where a segment of the shape 
		/// crosses the ray. Starting with a count of 0, the count is incremented 
		/// each time a segment crosses the ray from left to right and decremented 
		/// each time a segment crosses the ray from right to left.
		/// After counting the crossings, if the result is 0 then the 
		/// point is outside the path. Otherwise, it is inside the path.
		/// </summary>
		Winding = 1
	}

	/// <summary>
	/// Float counterpart of C1.Win.Document.Util.ArcSegment using SizeF and PointF. The arc runs
	/// from the current point to Point, and ArcSize with SweepDirection picks one of the four arcs
	/// that fit the radii.
	/// </summary>
	struct ArcSegment
	{
		public SizeF Size;

		public float RotationAngle;

		public SweepDirection SweepDirection;

		public ArcSize ArcSize;

		public PointF Point;

	}

	/// <summary>
	/// ArcSize, FigureEnd and SweepDirection keep the same numbers as their C1.Win.Document.Util
	/// namesakes, so a cast between them keeps the meaning.
	/// </summary>
	enum ArcSize
	{
		Small	= 0,
		Large = 1
	}

	enum FigureEnd
	{
		Open = 0,
		Closed = 1
	}

	enum SweepDirection
	{
		CounterClockwise = 0,
		Clockwise = 1
	}

}
