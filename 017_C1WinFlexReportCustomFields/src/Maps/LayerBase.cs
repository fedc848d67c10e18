using System.Drawing;

namespace C1.Win.FlexReport.CustomFields.Maps
{
	/// <summary>
	/// A layer of a map field: its records, from a data source, are drawn as markers at the
	/// latitude and longitude their fields give.
	/// </summary>
	public class LayerBase
	{
		public LayerBase()
		{
			MarkerShape = MarkerShape.Circle;
			MarkerSize = 8;
			MarkerColor = Color.Red;
		}

		public string Name { get; set; }

		public DataSource DataSource { get; set; }

		public string LatitudeField { get; set; }

		public string LongitudeField { get; set; }

		public MarkerShape MarkerShape { get; set; }

		public int MarkerSize { get; set; }

		public Color MarkerColor { get; set; }

		/// <summary>
		/// Opens the layer's records as a data scope; disposing it closes them.
		/// </summary>
		internal LayerDataScope CreateDataScope()
		{
			if (DataSource == null)
				return null;
			return new LayerDataScope(this, DataSource, DataSource.CreateDataHandler(), Name, true);
		}
	}
}
