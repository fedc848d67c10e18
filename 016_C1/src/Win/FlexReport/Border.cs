namespace C1.Win.FlexReport
{
	/// <summary>
	/// The four border lines of a field.
	/// </summary>
	public class Border
	{
		public Border()
		{
			Left = new BorderLine();
			Top = new BorderLine();
			Right = new BorderLine();
			Bottom = new BorderLine();
		}

		public BorderLine Left { get; private set; }

		public BorderLine Top { get; private set; }

		public BorderLine Right { get; private set; }

		public BorderLine Bottom { get; private set; }
	}

	/// <summary>
	/// One border line; its width is in twips.
	/// </summary>
	public class BorderLine
	{
		public double Width { get; set; }

		/// <summary>Gets the width the line takes from the field's content.</summary>
		public double ActualWidth
		{
			get { return Width; }
		}
	}
}
