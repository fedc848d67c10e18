using C1.Win.Document;

namespace C1.Win.FlexReport.FlexChart
{
	/// <summary>
	/// Collection of Series objects.
	/// </summary>
	public class SeriesCollection : NamedCollection<Series>
	{
		/// <summary>
		/// Creates new instance of the SeriesCollection.
		/// </summary>
		public SeriesCollection()
		{ }
	}
}
