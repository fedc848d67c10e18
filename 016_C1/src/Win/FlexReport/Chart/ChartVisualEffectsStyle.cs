namespace C1.Win.FlexReport.Chart
{
	/// <summary>
	/// A named visual effect of a chart.
	/// </summary>
	public class ChartVisualEffectsStyle
	{
		public string Name { get; set; }

		/// <summary>Gets the collection holding the style, or null.</summary>
		public ChartVisualEffectsStylesCollection Parent { get; internal set; }

		public bool Shadow { get; set; }

		internal void AssignFrom(ChartVisualEffectsStyle source)
		{
			Shadow = source.Shadow;
		}
	}
}
