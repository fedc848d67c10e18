using System;
using System.Drawing;
using C1.Win.Document.Serialization;
using C1.Win.FlexReport.FlexChart;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// A report field that draws a chart of its series.
	/// </summary>
	public class FlexChartFieldBase : Field
	{
		public FlexChartFieldBase()
		{
			Series = new SeriesCollection { Owner = this };
		}

		public SeriesCollection Series { get; private set; }

		/// <summary>
		/// Creates the chart the field draws: one chart series for each series, with its settings.
		/// </summary>
		internal C1.Win.Chart.FlexChart CreateChart()
		{
			var chart = new C1.Win.Chart.FlexChart();
			foreach (FlexChart.Series s in Series)
			{
				var dst = new C1.Win.Document.FlexChart.Series();
				s.CopyTo(dst);
				chart.Series.Add(dst);
			}
			return chart;
		}

		/// <summary>The picture of the chart, at the field's size (96 pixels an inch).</summary>
		protected override void GetRenderContent(ref string value, ref Image img, ref bool disposeImage, bool designTime)
		{
			var size = new Size((int)Math.Round(Width / 1440.0 * 96), (int)Math.Round(Height / 1440.0 * 96));
			if (size.Width <= 0 || size.Height <= 0)
				return;
			using (var chart = CreateChart())
			{
				chart.Size = size;
				var bmp = new Bitmap(size.Width, size.Height);
				chart.DrawToBitmap(bmp, new Rectangle(Point.Empty, size));
				img = bmp;
				disposeImage = true;
			}
		}

		public override void Serialize(C1WriterBase writer)
		{
			base.Serialize(writer);
			writer.WriteCollection("Series", Series);
		}

		public override void ReadProp(C1ReaderBase reader)
		{
			if (reader.PropName == "Series")
				reader.ReadCollection(Series);
			else
				base.ReadProp(reader);
		}
	}
}
