using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Svg
{
	/// <summary>
	/// The C and S commands, and Q and T turned into cubic form: a Bézier curve.
	/// </summary>
	public class SvgCubicCurveSegment : SvgPathSegment
	{
		/// <summary>Initializes a curve from its end points and control points.</summary>
		public SvgCubicCurveSegment(PointF start, PointF control1, PointF control2, PointF end)
		{
			Start = start;
			Control1 = control1;
			Control2 = control2;
			End = end;
		}

		/// <summary>Gets the first control point.</summary>
		public PointF Control1 { get; private set; }

		/// <summary>Gets the second control point.</summary>
		public PointF Control2 { get; private set; }

		/// <summary>Adds the curve.</summary>
		public override void AddToPath(GraphicsPath path)
		{
			path.AddBezier(Start, Control1, Control2, End);
		}
	}
}
