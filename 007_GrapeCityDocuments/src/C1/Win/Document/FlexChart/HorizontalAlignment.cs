namespace C1.Win.Document.FlexChart
{
	/// <summary>
	/// Specifies how contents should be positioned in chart area.
	/// </summary>
	public enum HorizontalAlignment
	{
		/// <summary>
		/// Contents should be positioned in the left side of chart area.
		/// </summary>
		Left = 0,

		/// <summary>
		/// Contents should be positioned in the right side of chart area.
		/// </summary>
		Right = 1,

		/// <summary>
		/// Contents should be positioned in the center of chart area.
		/// </summary>
		Center = 2,
	}
}
