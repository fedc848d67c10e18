namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Text flow: horizontal lines top to bottom, or vertical lines stacked right-to-left or
	/// left-to-right.
	/// </summary>
	internal enum FlowDirection
	{
		HorizontalTopToBottom,
		VerticalRightToLeft,
		VerticalLeftToRight
	}
}
