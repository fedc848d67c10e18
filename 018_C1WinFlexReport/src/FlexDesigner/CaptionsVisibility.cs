namespace C1.Win.FlexReport.FlexDesigner
{
	/// <summary>
	/// Which bands show a caption above their body.
	/// </summary>
	public enum CaptionsVisibility
	{
		/// <summary>No band.</summary>
		None,
		/// <summary>Every band.</summary>
		All
	}
}
