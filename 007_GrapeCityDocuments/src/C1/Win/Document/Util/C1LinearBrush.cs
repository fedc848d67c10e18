using System.Collections.Generic;
using C1.Win.Interop;

namespace C1.Win.Document.Util
{
	/// <summary>
	/// A linear gradient from StartPoint to EndPoint, both relative to the filled rectangle
	/// (0 to 1 across it).
	/// </summary>
	internal class C1LinearBrush
	{
		public List<GradientStop> GradientStops { get; } = new List<GradientStop>();

		public Point StartPoint { get; set; }

		public Point EndPoint { get; set; } = new Point(1, 0);
	}
}
