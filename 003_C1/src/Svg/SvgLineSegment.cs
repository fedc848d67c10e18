using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Svg
{
	/// <summary>
	/// The L, H and V commands: a straight line.
	/// </summary>
	public class SvgLineSegment : SvgPathSegment
	{
		/// <summary>Initializes a line between two points.</summary>
		public SvgLineSegment(PointF start, PointF end)
		{
			Start = start;
			End = end;
		}

		/// <summary>Adds the line.</summary>
		public override void AddToPath(GraphicsPath path)
		{
			path.AddLine(Start, End);
		}
	}
}
