using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using C1.Win.FlexReport.CustomFields.Maps;
using Xunit;

namespace C1.Win.FlexReport.CustomFields.Tests
{
	public class CustomFieldsTests
	{
		private class TestLabel : SuperLabel
		{
			public Image Content(bool designTime)
			{
				string value = Text;
				Image img = null;
				bool dispose = false;
				GetRenderContent(ref value, ref img, ref dispose, designTime);
				return img;
			}
		}

		[Fact]
		public void SuperLabelRendersHtmlAndGrowsToItsText()
		{
			var label = new TestLabel { Width = 1440, Height = 300, Text = "<b>one</b><br>two<br>three<br>four", AutoHeight = AutoSizeBehavior.Up };
			using (var img = label.Content(false))
				Assert.True(img is Metafile && img.Height > 20 && img.Width == 96, img.Size.ToString());
			using (var img = label.Content(true))
				Assert.Equal(20, img.Height);
		}

		[Fact]
		public void CopiedFieldsKeepTheirSettingsThroughTheClipboard()
		{
			var report = new C1FlexReport();
			var fields = report.AddSection("Detail", 2880).SubSections[0].Fields;
			var label = new SuperLabel { Name = "Html", Width = 2880, Height = 720, Text = "<b>red</b>", ForeColor = Color.Red, AutoHeight = AutoSizeBehavior.Up, MarginLeft = 30 };
			label.Font.Font = new Font("Arial", 12f, FontStyle.Bold);
			label.Border.Bottom.Width = 20;
			var para = new ParagraphField { Name = "Para", Top = 900, Width = 2880, Height = 400, RightToLeft = System.Windows.Forms.RightToLeft.Yes };
			para.Content.Add("Hello, ");
			para.Content.Add("paragraph");
			fields.Add(label);
			fields.Add(para);
			var designer = new C1FlexReportDesigner { Report = report };
			designer.SelectField(label, true, true, true);
			designer.SelectField(para, false, false, true);
			Assert.True(designer.Copy());
			Assert.True(designer.Paste());
			Assert.True(designer.Paste());

			Assert.Equal(new[] { "Html", "Para", "Html1", "Para1", "Html2", "Para2" }, fields.Select(f => f.Name));
			Assert.Equal(new[] { 0.0, 900, 144, 1044, 288, 1188 }, fields.Select(f => f.Top));
			foreach (var copy in new[] { fields[2], fields[4] }.Cast<SuperLabel>())
				Assert.True(copy.ForeColor == Color.Red && copy.Font.Font.Equals(label.Font.Font) && copy.Text == label.Text && copy.AutoHeight == AutoSizeBehavior.Up
					&& copy.MarginLeft == 30 && copy.Border.Bottom.Width == 20 && copy.Width == 2880 && copy.Height == 720);
			foreach (var copy in new[] { fields[3], fields[5] }.Cast<ParagraphField>())
				Assert.True(copy.Content.OfType<ParagraphText>().Select(t => t.Text.Value).SequenceEqual(new[] { "Hello, ", "paragraph" })
					&& copy.RightToLeft == System.Windows.Forms.RightToLeft.Yes && copy.Width == 2880 && copy.Height == 400);
		}

		[Fact]
		public void MapHidesGenericTileSourceUnlessGeneric()
		{
			var map = new Map { TileSource = TileSource.OpenStreet };
			Func<bool> shown = () => TypeDescriptor.GetConverter(map).GetProperties(map).Cast<PropertyDescriptor>().Any(p => p.Name == "GenericTileSource");
			Assert.False(shown());
			map.TileSource = TileSource.Generic;
			Assert.True(shown());
		}

		private static DataSource Points()
		{
			return new DataSource { Recordset = Enumerable.Range(0, 6).Select(i => new { Lat = i * 10.0, Lon = i * 20.0 }).ToList() };
		}

		[Fact]
		public void HandlersWalkLayerRecordsAndRestoreTheParent()
		{
			var source = Points();
			var layer = new LayerBase { Name = "points", DataSource = source, LatitudeField = "Lat", LongitudeField = "Lon" };
			using (var scope = layer.CreateDataScope())
			{
				DataHandler parent = scope.DataHandler;
				parent.SetBookmark(2);
				var seen = new List<object>();
				using (var list = new BookmarkListDataHandler(new List<int> { 4, 1 }, parent))
				{
					for (list.MoveFirst(); !list.EOF(); list.MoveNext())
						seen.Add(list.Fields["Lat"].Value);
					Assert.True(parent.EOF());
				}
				Assert.Equal(new object[] { 40.0, 10.0 }, seen);
				Assert.Equal(2, parent.GetBookmark());

				using (var none = new NullValueDataHandler(parent))
				{
					none.MoveFirst();
					Assert.True(none.BOF() && none.EOF() && none.Count == 0);
					Assert.True(parent.EOF());
				}
				Assert.Equal(2, parent.GetBookmark());
				parent.SetBookmark(3);
				Assert.Same(layer, scope.Source);
			}
			Assert.False(source.IsOpen);
		}

		[Fact]
		public void MapDrawsTilesFromTheTileServerAndLayerMarkers()
		{
			var listener = new HttpListener();
			int port = 0;
			for (var rnd = new Random(); !listener.IsListening;)
			{
				port = rnd.Next(20000, 60000);
				listener.Prefixes.Clear();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try { listener.Start(); } catch (HttpListenerException) { listener = new HttpListener(); }
			}
			var requests = new List<string>();
			var server = new Thread(() =>
			{
				try
				{
					while (true)
					{
						var ctx = listener.GetContext();
						lock (requests) requests.Add(ctx.Request.Url.AbsolutePath);
						using (var tile = new Bitmap(256, 256))
						using (var g = Graphics.FromImage(tile))
						using (var ms = new MemoryStream())
						{
							g.Clear(Color.Green);
							tile.Save(ms, ImageFormat.Png);
							ctx.Response.OutputStream.Write(ms.ToArray(), 0, (int)ms.Length);
						}
						ctx.Response.Close();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true };
			server.Start();
			Environment.SetEnvironmentVariable("C1_OPENSTREETMAP_URI_FORMAT", "http://127.0.0.1:" + port + "/{0}/{1}/{2}/{3}.png");
			try
			{
				var map = new Map { TileSource = TileSource.OpenStreet, Zoom = 1, Width = 1440, Height = 1440 };
				map.Layers.Add(new LayerBase { DataSource = Points(), LatitudeField = "Lat", LongitudeField = "Lon", MarkerSize = 10 });
				using (var bmp = new Bitmap(96, 96))
				using (var g = Graphics.FromImage(bmp))
				{
					map.Render(g, new RectangleF(0, 0, 96, 96), false);
					Assert.Equal(Color.Green.ToArgb(), bmp.GetPixel(5, 5).ToArgb());
					Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(48, 48).ToArgb());
				}
				Assert.Contains("/1/0/0.png", requests.Select(r => r.Substring(2)));
			}
			finally
			{
				Environment.SetEnvironmentVariable("C1_OPENSTREETMAP_URI_FORMAT", null);
				listener.Stop();
			}
		}
	}
}
