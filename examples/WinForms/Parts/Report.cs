using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.DxToolkit;
using C1.Win.FlexReport;
using C1.Win.FlexReport.CustomFields;
using C1.Win.FlexReport.Serialization;

namespace Examples
{
	internal static partial class Program
	{
		/// <summary>
		/// The report parts (016-019): a report with an HTML super label, a paragraph field and a chart
		/// field in the designer control; the chart's series is saved as report XML and read back; the
		/// red super label and the paragraph field are copied and pasted twice through the clipboard, each
		/// copy's settings printed; a resource file is opened by name; the
		/// map field's properties hide GenericTileSource; a viewer stack panel lays out three elements.
		/// </summary>
		[Part("report")]
		private static int Report(string[] args)
		{
			var report = new C1FlexReport();
			var fields = report.AddSection("Detail", 2880).SubSections[0].Fields;
			// Add returns the field it was given, so the cast keeps the typed reference that
			// SelectField uses later.
			var label = (SuperLabel)fields.Add(new SuperLabel { Name = "Html", Width = 2880, Height = 720, Text = "<b>Super</b> <i>label</i>", AutoHeight = AutoSizeBehavior.Up, ForeColor = Color.Red });
			var paragraph = new ParagraphField { Name = "Para", Top = 900, Width = 2880, Height = 400 };
			paragraph.Content.Add("Hello, ");
			paragraph.Content.Add("paragraph");
			fields.Add(paragraph);
			var chart = (FlexChartFieldBase)fields.Add(new FlexChartFieldBase { Name = "Chart", Left = 3000, Width = 4000, Height = 2800 });
			var series = new C1.Win.FlexReport.FlexChart.Series { Name = "Sales", DataSourceName = "Orders", XExpression = "Month", YExpression = "Amount", ChartType = ChartType.Area, SymbolMarker = SymbolMarker.Box };
			series.Style.FillColor = Color.SteelBlue;
			chart.Series.Add(series);

			var xml = new MemoryStream();
			new C1ReportSerializer().Serialize(new System.Xml.XmlTextWriter(xml, Encoding.UTF8), chart, "Report");
			Console.WriteLine(Encoding.UTF8.GetString(xml.ToArray()));
			// The stream is rewound after writing. Without this, reading starts at the end and
			// finds nothing.
			xml.Position = 0;
			var loaded = new FlexChartFieldBase();
			// The root is the "Report" element. Its first child is the serialized chart, which is
			// read into a new field.
			new C1ReportSerializer().Deserialize(C1.Win.Document.Serialization.XDocumentWrapper.FromStream(xml).Root.GetFirstChild(), loaded);
			// The fill prints as ARGB hex, e.g. SteelBlue as FF4682B4.
			Console.WriteLine("read back: {0} series {1}, Y = {2}, fill {3}", loaded.Series.Count, loaded.Series[0].Name, loaded.Series[0].YExpression, loaded.Series[0].Style.FillColor.ToArgb().ToString("X8"));

			// GetTempFileName creates an empty file, which is filled here and never deleted.
			var file = Path.GetTempFileName();
			File.WriteAllText(file, "resource");
			// The file is opened by bare name against its directory plus a trailing "/". A null
			// parser prints "null", and using accepts null.
			using (var parser = UrlParser.Open(Path.GetFileName(file), Path.GetDirectoryName(file) + "/"))
				Console.WriteLine("UrlParser: {0}", parser == null ? "null" : new StreamReader(parser.Stream).ReadToEnd());

			var map = new Map();
			foreach (var source in new[] { C1.Win.FlexReport.CustomFields.Maps.TileSource.OpenStreet, C1.Win.FlexReport.CustomFields.Maps.TileSource.Generic })
			{
				// TileSource is set before the properties are read, because whether
				// GenericTileSource is listed is checked per source.
				map.TileSource = source;
				Console.WriteLine("map with {0} tiles shows GenericTileSource: {1}", source, System.ComponentModel.TypeDescriptor.GetConverter(map).GetProperties(map).Cast<System.ComponentModel.PropertyDescriptor>().Any(p => p.Name == "GenericTileSource"));
			}

			var panel = new DxStackPanel { Orientation = DxOrientation.Horizontal, HorizontalSpacing = 4 };
			for (int i = 1; i <= 3; i++)
				panel.Elements.Add(new DxElement { TargetWidth = 10 * i, TargetHeight = 10 });
			// With scale 1, widths 10, 20 and 30 and spacing 4, layout should give 68 x 10, with
			// the last element at 10 + 4 + 20 = 34.
			float w = 0, h = 0;
			panel.Layout(ref w, ref h, 1f);
			Console.WriteLine("stack panel {0}x{1}, last element at {2}; {3}", w, h, panel.Elements[2].PixelLeft, C1.Win.FlexViewer.Localization.Strings.ZoomDialog.Rotate180Item);

			var designer = new C1FlexReportDesigner { Dock = DockStyle.Fill, Report = report };
			var form = new Form { Text = "C1FlexReportDesigner", ClientSize = new Size(640, 300) };
			form.Controls.Add(designer);
			form.Shown += delegate
			{
				// Selecting, copying and pasting wait for Shown, so the designer exists on screen
				// first.
				designer.SelectField(label, true, true, true);
				designer.SelectField(paragraph, false, false, true);
				designer.Copy();
				designer.Paste();
				designer.Paste();
				// The section held three fields before pasting, so Skip(3) leaves only the pasted
				// copies.
				foreach (var copy in fields.Skip(3))
				{
					var copyXml = new MemoryStream();
					new C1ReportSerializer().Serialize(new System.Xml.XmlTextWriter(copyXml, Encoding.UTF8), copy, "Pasted");
					Console.WriteLine(Encoding.UTF8.GetString(copyXml.ToArray()));
				}
			};
			ShowForm(form);
			return 0;
		}
	}
}
