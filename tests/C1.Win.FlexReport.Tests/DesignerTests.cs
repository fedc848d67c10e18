using System.Drawing;
using System.Linq;
using C1.Win.FlexReport.FlexDesigner;
using Xunit;

namespace C1.Win.FlexReport.Tests
{
	public class DesignerTests
	{
		private class TestDesigner : C1FlexReportDesigner
		{
			public Bitmap Draw()
			{
				var bmp = new Bitmap(Width, Height);
				using (var g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					using (var dc = new C1.Util.DX.Direct2D.DeviceContext(g))
						Render(dc);
				}
				return bmp;
			}

			public void Hover(int x, int y)
			{
				OnMouseMove(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, x, y, 0));
			}
		}

		private static C1FlexReport Report(out Field field)
		{
			var report = new C1FlexReport { Width = 1440 * 4 };
			field = new Field { Name = "Title", Left = 150, Top = 150, Width = 1500, Height = 300, Text = "Title" };
			report.AddSection("Header", 900).SubSections[0].Fields.Add(field);
			report.AddSection("Detail", 900);
			return report;
		}

		[Fact]
		public void CopyPasteCutDeleteThroughTheClipboard()
		{
			Field field;
			var report = Report(out field);
			var designer = new C1FlexReportDesigner { Report = report };
			var fields = report.Sections[0].SubSections[0].Fields;
			Assert.False(designer.Copy());

			designer.SelectField(field, true, true, true);
			Assert.True(designer.Copy());
			Assert.True(designer.Paste());
			Assert.True(designer.Paste());
			Assert.Equal(new[] { "Title", "Title1", "Title2" }, fields.Select(f => f.Name));
			Assert.Equal(new[] { 150.0, 294, 438 }, fields.Select(f => f.Left));
			Assert.Equal(new[] { "Title2" }, designer.SelectedFields.Select(f => f.Name));

			Assert.True(designer.Cut());
			Assert.Equal(2, fields.Count);
			designer.SelectField(fields[0], true, true, true);
			Assert.True(designer.Delete());
			Assert.Equal(1, fields.Count);
			Assert.Equal(fields.Count, designer.Bands[0].Bricks.Count);

			designer.Selector.Select(designer.Bands[1].Id, true, true);
			Assert.False(designer.Delete());
			designer.SelectField(fields[0], false, false, false);
			Assert.False(designer.Cut());
			Assert.True(designer.Copy());
			designer.SelectField(fields[0], true, true, true);
			designer.Selector.Select(designer.Bands[1].Id, false, false);
			Assert.False(designer.Cut());
			Assert.Single(fields);

			report.Sections[1].SubSections.Add(new SubSection(report.Sections[1]));
			designer.UpdateFromReport();
			designer.Selector.Select(designer.Bands[1].Id, true, true);
			Assert.True(designer.Delete());
			Assert.Single(report.Sections[1].SubSections);
		}

		[Fact]
		public void BandAdornmentsAreDrawn()
		{
			Field field;
			var report = Report(out field);
			var designer = new TestDesigner { Size = new Size(400, 300), Report = report };
			report.Sections[1].Visible = false;
			designer.UpdateFromReport();
			designer.Selector.Select(designer.Bands[0].Id, true, true);
			using (var bmp = designer.Draw())
			{
				Band header = designer.Bands[0];
				float pageRight = header.SubSection.Owner.Width;
				Assert.Equal(designer.Theme.SelectedBandCaptionColor.ToArgb(), bmp.GetPixel(300, 2).ToArgb());
				Assert.Equal(designer.Theme.BandCaptionColor.ToArgb(), bmp.GetPixel(300, (int)header.GetTotalHeight(1) + 2).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel((int)pageRight, (int)header.CaptionHeight + 5).ToArgb());
				Assert.NotEqual(Color.White.ToArgb(), bmp.GetPixel(100, (int)(header.GetTotalHeight(1) + designer.Bands[1].CaptionHeight + 5)).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(100, (int)header.CaptionHeight + 40).ToArgb());
			}

			designer.Hover(50, (int)designer.Bands[0].CaptionHeight + 25);
			using (var bmp = designer.Draw())
			{
				int top = (int)designer.Bands[0].CaptionHeight + 10;
				Assert.Equal(designer.Theme.BrickUnderMouseBorderColor.ToArgb(), bmp.GetPixel(50, top).ToArgb());
				Assert.NotEqual(designer.Theme.BrickUnderMouseBorderColor.ToArgb(), bmp.GetPixel(50, top + 15).ToArgb());
			}
		}
	}
}
