namespace C1.Win.Document
{
	/// <summary>
	/// Horizontal alignment of text in a box.
	/// </summary>
	public enum AlignHorzEnum
	{
		Near,
		Center,
		Far,
	}
}
