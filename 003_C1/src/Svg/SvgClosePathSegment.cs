using System.Drawing.Drawing2D;

namespace C1.Svg
{
	/// <summary>
	/// The Z command: closes the current figure.
	/// </summary>
	public class SvgClosePathSegment : SvgPathSegment
	{
		/// <summary>Closes the figure.</summary>
		public override void AddToPath(GraphicsPath path)
		{
			path.CloseFigure();
		}
	}
}
