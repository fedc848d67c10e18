using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using C1.Chart;
using C1.Win.Document.Serialization;
using C1.Win.FlexReport.Chart;
using C1.Win.FlexReport.FlexChart;
using C1.Win.FlexReport.Serialization;
using Xunit;

namespace C1.Win.FlexReport.Tests
{
	public class ChartTests
	{
		private static T RoundTrip<T>(T obj) where T : IC1Serializable, new()
		{
			var stream = new MemoryStream();
			var writer = new XmlTextWriter(stream, Encoding.UTF8);
			new C1ReportSerializer().Serialize(writer, obj, "Report");
			writer.Close();
			var result = new T();
			new C1ReportSerializer().Deserialize(XDocumentWrapper.FromStream(new MemoryStream(stream.ToArray())).Root.GetFirstChild(), result);
			return result;
		}

		[Fact]
		public void SeriesSettingsRoundTripAndReachTheChart()
		{
			var field = new FlexChartFieldBase { Name = "Chart", Width = 1440, Height = 1440 };
			var series = new Series { Name = "S", DataSourceName = "Orders", XExpression = "Month", YExpression = "Amount", ChartType = ChartType.Area, SymbolMarker = SymbolMarker.Box, SymbolSize = 300, Visibility = SeriesVisibility.Legend };
			series.Label.Value = "Sales";
			series.Style.FillColor = Color.Red;
			series.SymbolStyle.StrokeColor = Color.Blue;
			series.Hyperlink.Hyperlink = "http://localhost/";
			field.Series.Add(series);

			var s = RoundTrip(field).Series.Single();
			Assert.Equal(new object[] { "S", "Orders", "Month", "Amount", "Sales", ChartType.Area, SymbolMarker.Box, 300.0, SeriesVisibility.Legend, Color.Red.ToArgb(), Color.Blue.ToArgb(), "http://localhost/" },
				new object[] { s.Name, s.DataSourceName, s.XExpression, s.YExpression, s.Label.Value, s.ChartType, s.SymbolMarker, s.SymbolSize, s.Visibility, s.Style.FillColor.ToArgb(), s.SymbolStyle.StrokeColor.ToArgb(), s.Hyperlink.Hyperlink });

			using (var chart = field.CreateChart())
			{
				var dst = (C1.Win.Document.FlexChart.Series)chart.Series.Single();
				Assert.Equal(new object[] { ChartType.Area, SymbolMarker.Box, 300.0, SeriesVisibility.Legend, Color.Red.ToArgb(), null, Color.Blue.ToArgb() },
					new object[] { dst.ChartType, dst.SymbolMarker, dst.SymbolSize, dst.Visibility, dst.Style.Fill, dst.Style.Stroke, dst.SymbolStyle.Stroke });
			}
		}

		[Fact]
		public void YExpressionsKeepTheirSlotsAndDefaultsAreNotWritten()
		{
			var series = new Series { YExpression = "Y" };
			series.Y3Expression = "Y3";
			Assert.Equal(new[] { "Y", null, null, "Y3" }, series.YExpressions);

			var field = new FlexChartFieldBase();
			field.Series.Add(series);
			var stream = new MemoryStream();
			var writer = new XmlTextWriter(stream, Encoding.UTF8);
			new C1ReportSerializer().Serialize(writer, field, "Report");
			writer.Close();
			string xml = Encoding.UTF8.GetString(stream.ToArray());
			Assert.DoesNotContain("Visibility", xml);
			Assert.DoesNotContain("SymbolSize", xml);
			Assert.Equal(new[] { "Y", null, null, "Y3" }, RoundTrip(field).Series[0].YExpressions);
		}

		[Fact]
		public void LabelChangeIsAChangeOfTheSeriesAndStylesInheritTheFieldFont()
		{
			var field = new FlexChartFieldBase();
			var series = new Series();
			int changes = 0;
			series.PropertyChanged += delegate { changes++; };
			series.Label.Value = "a";
			series.Style.FillColor = Color.Green;
			Assert.Equal(2, changes);

			Assert.Null(series.Style.Font.Font);
			field.Series.Add(series);
			Assert.Same(field, series.Field);
			Assert.Same(field.Font.Font, series.Style.Font.Font);
			field.Series.Remove(series);
			Assert.Null(series.Field);
		}

		[Fact]
		public void ValueLabelsAndEffectStylesHaveOneOwner()
		{
			var labels = new ChartValueLabelsCollection();
			var other = new ChartValueLabelsCollection();
			var label = labels.AddNewLabel();
			Assert.Throws<ArgumentException>(() => other.Add(label));
			Assert.Equal(0, other.Count);
			labels.Remove(label);
			other.Add(label);
			Assert.Same(other, label.Parent);
			var second = other.AddNewLabel();
			other.Clear();
			Assert.Null(label.Parent);
			Assert.Null(second.Parent);

			var effects = new ChartVisualEffects();
			var style = effects.Styles["Default"];
			Assert.Throws<ArgumentException>(() => new ChartVisualEffects().Styles.Add(style));
			((IC1SerializableCollection)effects.Styles).Add(new ChartVisualEffectsStyle { Name = "Default", Shadow = true });
			((IC1SerializableCollection)effects.Styles).Add(new ChartVisualEffectsStyle { Name = "Unknown" });
			Assert.Equal(1, effects.Styles.Count);
			Assert.True(style.Shadow);
		}

		[Fact]
		public void DelimitedNumbers()
		{
			Assert.Equal("1.5;2;-3", ChartUtils.DoubleArrayToString(new[] { 1.5, 2, -3 }, ';', "G"));
			Assert.Equal(string.Empty, ChartUtils.DoubleArrayToString(null, ';', "G"));
			Assert.Equal(new[] { 1.5, 0, 2 }, ChartUtils.StringToDoubleArray("1.5,,x,2", ','));
			Assert.Null(ChartUtils.StringToDoubleArray("", ','));
		}
	}
}
