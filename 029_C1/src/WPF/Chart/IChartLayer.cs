namespace C1.WPF.Chart
{
	/// <summary>
	/// Interface for chart layers.
	/// </summary>
	public interface IChartLayer
	{
		/// <summary>
		/// Gets or sets the chart that this layer belongs to.
		/// </summary>
		C1.Chart.IChart Chart { get; set; }
	}
}
