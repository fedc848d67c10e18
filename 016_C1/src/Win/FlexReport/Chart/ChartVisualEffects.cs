namespace C1.Win.FlexReport.Chart
{
	/// <summary>
	/// The visual effects of a chart: a fixed set of named effect styles.
	/// </summary>
	public class ChartVisualEffects
	{
		public ChartVisualEffects()
		{
			Styles = new ChartVisualEffectsStylesCollection(this);
			Styles.AddNewStyle().Name = "Default";
		}

		public ChartVisualEffectsStylesCollection Styles { get; private set; }
	}
}
