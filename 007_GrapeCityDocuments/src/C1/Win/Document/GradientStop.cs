using System.Drawing;

namespace C1.Win.Document
{
	/// <summary>
	/// A colour at an offset (0 to 1) along a gradient brush.
	/// </summary>
	public class GradientStop
	{
		public GradientStop(Color color, float offset)
		{
			Color = color;
			Offset = offset;
		}

		public GradientStop(float offset, Color color)
			: this(color, offset)
		{
		}

		public Color Color { get; set; }

		public float Offset { get; set; }
	}
}
