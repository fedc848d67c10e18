namespace C1.Chart
{
	/// <summary>
	/// Where a series is shown.
	/// </summary>
	public enum SeriesVisibility
	{
		/// <summary>In the plot and the legend.</summary>
		Visible,
		/// <summary>In the plot only.</summary>
		Plot,
		/// <summary>In the legend only.</summary>
		Legend,
		/// <summary>Nowhere.</summary>
		Hidden
	}
}
