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
	}
}
