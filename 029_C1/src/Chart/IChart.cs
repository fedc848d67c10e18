namespace C1.Chart
{
	/// <summary>
	/// The chart that layers and behaviors belong to.
	/// </summary>
	public interface IChart
	{
	}
}
