using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Xml;
using C1.Framework;
using C1.Svg;
using Xunit;

namespace C1.Win.Tests
{
	public class IconTests
	{
		private static int Inked(Image image)
		{
			var bmp = new Bitmap(image);
			int n = 0;
			for (int x = 0; x < bmp.Width; x++)
				for (int y = 0; y < bmp.Height; y++)
					if (bmp.GetPixel(x, y).A > 0)
						n++;
			return n;
		}

		[Fact]
		public void EachKindOfIconRendersAnImageOfItsSize()
		{
			var edit = C1IconTemplate.Edit.CreateIcon();
			edit.Size = new Size(12, 12);
			edit.Color = Color.Black;
			var hamburger = C1IconTemplate.Hamburger.CreateIcon();
			hamburger.Size = new Size(24, 24);
			hamburger.Color = Color.Black;
			var composite = new C1CompositeIcon { Size = new Size(24, 24) };
			composite.Icons.Add(hamburger);
			composite.Icons.Add(new C1PolygonIcon { Size = new Size(24, 24), Color = Color.Red, Points = new[] { new PointF(0, 0), new PointF(24, 0), new PointF(12, 24) } });
			var icons = new C1Icon[]
			{
				edit,
				new C1PolygonIcon { Size = new Size(16, 16), Color = Color.Black, Points = new[] { new PointF(0, 0), new PointF(16, 0), new PointF(8, 16) } },
				new C1FontIcon("f", new Size(16, 16), Color.Black, "A", new Font(FontFamily.GenericSansSerif, 10)),
				new C1BitmapIcon("b", new Size(16, 16), Color.Empty, new Bitmap(8, 8)),
				composite,
			};
			foreach (var icon in icons)
			{
				using (var renderer = IconRenderer.CreateRenderer(icon, 96))
				{
					var image = renderer.GetImage();
					Assert.Equal(icon.Size, image.Size);
					if (!(icon is C1BitmapIcon))
						Assert.True(Inked(image) > 0, icon.GetType().Name);
				}
			}
		}

		[Fact]
		public void SvgPathDataReadsRelativeImplicitAndArcCommands()
		{
			var segments = SvgParser.Parse("m10,10 20 0 v5 h-5 a5 5 0 0 1 -10 0 z");
			Assert.IsType<SvgMoveToSegment>(segments[0]);
			Assert.Equal(new PointF(30, 10), segments[1].End);
			Assert.Equal(new PointF(30, 15), segments[2].End);
			Assert.Equal(new PointF(25, 15), segments[3].End);
			Assert.Equal(new PointF(15, 15), segments[4].End);
			Assert.Equal(new PointF(10, 10), segments[5].End);
			using (var path = new GraphicsPath())
			{
				foreach (var s in segments)
					s.AddToPath(path);
				// The arc bulges downward from y=15 to y=20.
				Assert.InRange(path.GetBounds().Bottom, 19.5f, 20.5f);
			}
			Assert.Throws<System.FormatException>(() => SvgParser.Parse("10 10"));
		}

		[Fact]
		public void CompositeIconHoldingACompositeIconReadsBackFromItsXml()
		{
			var inner = new C1CompositeIcon { Size = new Size(16, 16) };
			inner.Icons.Add(new C1PolygonIcon { Size = new Size(16, 16), Color = Color.Black, Points = new[] { new PointF(0, 0), new PointF(16, 0), new PointF(8, 16) } });
			var outer = new C1CompositeIcon { Size = new Size(16, 16) };
			outer.Icons.Add(inner);
			var xml = new StringBuilder();
			using (var writer = XmlWriter.Create(xml))
				outer.WriteXml(writer);
			var doc = new XmlDocument();
			doc.LoadXml(xml.ToString());
			var copy = new C1CompositeIcon();
			copy.ReadXml(doc.DocumentElement);
			var nested = Assert.IsType<C1CompositeIcon>(Assert.Single(copy.Icons));
			Assert.IsType<C1PolygonIcon>(Assert.Single(nested.Icons));
		}

		[Fact]
		public void PolygonIconReadsBackItsPointsFromItsXml()
		{
			var points = new[] { new PointF(0, 0), new PointF(16.5f, 0), new PointF(8, 16) };
			var xml = new StringBuilder();
			using (var writer = XmlWriter.Create(xml))
				new C1PolygonIcon { Size = new Size(16, 16), Points = points }.WriteXml(writer);
			var doc = new XmlDocument();
			doc.LoadXml(xml.ToString());
			var copy = new C1PolygonIcon();
			copy.ReadXml(doc.DocumentElement);
			Assert.Equal(points, copy.Points);
		}

		[Fact]
		public void BitmapIconFromAListWithoutAnIndexHasNoImage()
		{
			var icon = new C1BitmapIcon { Size = new Size(16, 16), ImageList = new List<Image> { new Bitmap(8, 8) } };
			using (var renderer = IconRenderer.CreateRenderer(icon, 96))
			{
				Assert.Null(renderer.GetImage());
				icon.ImageIndex = 0;
				Assert.Equal(new Size(16, 16), renderer.GetImage().Size);
			}
		}
	}
}
