/*
 * Value types for path building. ArcSegment bundles the arc size, rotation, sweep and point. The
 * enums select arc size, cap style, embedded font format, whether a figure is filled or hollow and
 * open or closed, fill rule and sweep direction.
 */
using System.ComponentModel;
using C1.Win.Interop;

namespace C1.Win.Document.Util
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct ArcSegment
	{
		public Size Size;

		public float RotationAngle;

		public SweepDirection SweepDirection;

		/// <summary>
		/// Together with SweepDirection, this picks one of the arcs that can join the same two
		/// points.
		/// </summary>
		public ArcSize ArcSize;

		public Point Point;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum ArcSize
	{
		Small = 0,
		Large = 1
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum CapStyle
	{
		Flat = 0,
		Square = 1,
		Round = 2,
		Triangle = 3
	}

	/// <summary>
	/// Tells whether the embedded font data holds TrueType or CFF outlines.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum EmbeddedFontFormat
	{
		TrueType = 0,
		CFF = 1
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum FigureBegin
	{
		Filled = 0,
		Hollow = 1
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum FigureEnd
	{
		Open = 0,
		Closed = 1
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum FillMode
	{
		/// <summary>
		/// Alternate is the even-odd rule and Winding is the nonzero rule.
		/// </summary>
		Alternate = 0,
		Winding = 1
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum SweepDirection
	{
		CounterClockwise = 0,
		Clockwise = 1
	}
}
