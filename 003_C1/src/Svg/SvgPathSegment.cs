using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Svg
{
	/// <summary>
	/// One command of SVG path data, with absolute points.
	/// </summary>
	public abstract class SvgPathSegment
	{
		/// <summary>Gets or sets the point the segment starts at.</summary>
		public PointF Start { get; set; }

		/// <summary>Gets or sets the point the segment ends at.</summary>
		public PointF End { get; set; }

		/// <summary>Adds the segment to a path.</summary>
		public abstract void AddToPath(GraphicsPath path);
	}
}
