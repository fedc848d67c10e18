using System.Drawing;

namespace C1.Win.Interop
{
	/// <summary>
	/// A size in double coordinates.
	/// </summary>
	public struct Size
	{
		public double Width;
		public double Height;

		public Size(double width, double height)
		{
			Width = width;
			Height = height;
		}

		public static implicit operator Size(SizeF s) => new Size(s.Width, s.Height);

		/// <summary>
		/// Explicit because double to float can lose precision or overflow to infinity.
		/// </summary>
		public static explicit operator SizeF(Size s) => new SizeF((float)s.Width, (float)s.Height);
	}
}
