using System.Drawing;

namespace C1.Win.Interop
{
	/// <summary>
	/// A point in double coordinates (the System.Windows.Point alternative of the document API).
	/// </summary>
	public struct Point
	{
		public double X;
		public double Y;

		public Point(double x, double y)
		{
			X = x;
			Y = y;
		}

		public static implicit operator Point(PointF p) => new Point(p.X, p.Y);

		public static explicit operator PointF(Point p) => new PointF((float)p.X, (float)p.Y);
	}
}
