namespace C1.Win.Document
{
	/// <summary>
	/// Vertical alignment of text in a box.
	/// </summary>
	public enum AlignVertEnum
	{
		Top,
		Center,
	}
}
