namespace C1.Win.FlexReport
{
	/// <summary>
	/// Where a field's picture is placed in the field.
	/// </summary>
	public enum PictureAlignEnum
	{
		/// <summary>At the top left corner.</summary>
		General,
		/// <summary>Centered.</summary>
		Center
	}
}
