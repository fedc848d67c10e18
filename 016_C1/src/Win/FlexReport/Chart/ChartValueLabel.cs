namespace C1.Win.FlexReport.Chart
{
	/// <summary>
	/// A label placed at a value of a chart axis.
	/// </summary>
	public class ChartValueLabel
	{
		/// <summary>Gets the collection holding the label, or null.</summary>
		public ChartValueLabelsCollection Parent { get; internal set; }
	}
}
