using C1.Win.Interop;

namespace C1.Win.Document
{
	/// <summary>
	/// A text caret: the line from its top to its bottom point.
	/// </summary>
	public class C1CaretCoords
	{
		public C1CaretCoords(Point top, Point bottom)
		{
			Top = top;
			Bottom = bottom;
		}

		public Point Top { get; }

		public Point Bottom { get; }
	}
}
