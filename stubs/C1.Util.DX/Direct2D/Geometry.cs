// Stand-in for the geometry types of C1.Util.DX (Direct2D's rectangle, point and 3x2 matrix), in pixels.
namespace C1.Util.DX
{
	/// <summary>
	/// A rectangle given by its left, top, width and height.
	/// </summary>
	public struct RectF
	{
		public float Left, Top, Width, Height;

		public RectF(float width, float height)
			: this(0f, 0f, width, height)
		{
		}

		public RectF(float left, float top, float width, float height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
		}

		public float Right { get { return Left + Width; } }

		public float Bottom { get { return Top + Height; } }

		public System.Drawing.RectangleF ToRectangleF()
		{
			return new System.Drawing.RectangleF(Left, Top, Width, Height);
		}
	}

	/// <summary>
	/// A point.
	/// </summary>
	public struct Point2F
	{
		public float X, Y;

		public Point2F(float x, float y)
		{
			X = x;
			Y = y;
		}
	}

	/// <summary>
	/// A 3x2 affine matrix: M11, M12, M21, M22 scale and rotate, M31 and M32 translate.
	/// </summary>
	public struct Matrix3x2
	{
		public float M11, M12, M21, M22, M31, M32;

		public static Matrix3x2 Identity
		{
			get { return new Matrix3x2 { M11 = 1f, M22 = 1f }; }
		}
	}
}
