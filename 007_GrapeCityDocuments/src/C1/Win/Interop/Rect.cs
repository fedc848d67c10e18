using System.Drawing;

namespace C1.Win.Interop
{
	/// <summary>
	/// A rectangle in double coordinates.
	/// </summary>
	public struct Rect
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;

		public Rect(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public double Left => X;

		public double Top => Y;

		/// <summary>
		/// Right and Bottom are derived, so a negative Width puts Right to the left of X.
		/// </summary>
		public double Right => X + Width;

		public double Bottom => Y + Height;

		public static implicit operator Rect(RectangleF r) => new Rect(r.X, r.Y, r.Width, r.Height);

		/// <summary>
		/// Explicit because each double is narrowed to float and can lose precision.
		/// </summary>
		public static explicit operator RectangleF(Rect r) => new RectangleF((float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);
	}
}
