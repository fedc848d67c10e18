using C1.Chart;

namespace C1.Win.Document.FlexChart
{
	/// <summary>
	/// The series of a chart that a report draws: the chart's series with the report series' type,
	/// styles, symbol and visibility.
	/// </summary>
	public class Series : C1.Win.Chart.Series
	{
		public Series()
		{
			Style = new _Style();
			SymbolStyle = new _Style();
		}

		public ChartType? ChartType { get; set; }

		public _Style Style { get; private set; }

		public _Style SymbolStyle { get; private set; }

		public SymbolMarker SymbolMarker { get; set; }

		/// <summary>Gets or sets the symbol size in twips.</summary>
		public double SymbolSize { get; set; }

		public SeriesVisibility Visibility { get; set; }

		protected override ChartType? GetChartType()
		{
			return ChartType;
		}
	}
}
