using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Svg
{
	/// <summary>
	/// The M command: starts a new figure at a point.
	/// </summary>
	public class SvgMoveToSegment : SvgPathSegment
	{
		/// <summary>Initializes a move to a point.</summary>
		public SvgMoveToSegment(PointF point)
		{
			Start = point;
			End = point;
		}

		/// <summary>Starts a new figure.</summary>
		public override void AddToPath(GraphicsPath path)
		{
			path.StartFigure();
		}
	}
}
