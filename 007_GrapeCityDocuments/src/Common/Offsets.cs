namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// Distances from the four sides of a rectangle (such as the RD entry of an annotation).
	/// </summary>
	internal struct Offsets
	{
		public float Left;
		public float Top;
		public float Right;
		public float Bottom;

		public Offsets(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public static bool operator ==(Offsets a, Offsets b) => a.Left == b.Left && a.Top == b.Top && a.Right == b.Right && a.Bottom == b.Bottom;

		public static bool operator !=(Offsets a, Offsets b) => !(a == b);

		public override bool Equals(object obj) => obj is Offsets o && o == this;

		public override int GetHashCode() => (Left, Top, Right, Bottom).GetHashCode();
	}
}
