using System.Collections;
using System.Globalization;
using System.Linq;
using System.Resources;
using C1.Win.DxToolkit;
using Xunit;

namespace C1.Win.FlexViewer.Tests
{
	public class ViewerTests
	{
		private static DxStackPanel Panel(DxOrientation orientation, params float[] sizes)
		{
			var panel = new DxStackPanel { Orientation = orientation, HorizontalSpacing = 2, VerticalSpacing = 2, Padding = new DxPadding(1, 1, 1, 1) };
			foreach (float s in sizes)
				panel.Elements.Add(new DxElement { TargetWidth = s, TargetHeight = s });
			return panel;
		}

		private static float[] Layout(DxStackPanel panel, float width, float height, bool x)
		{
			panel.Layout(ref width, ref height, 1f);
			return panel.Elements.InnerList.Select(e => x ? e.PixelLeft : e.PixelTop).ToArray();
		}

		[Fact]
		public void StackPanelStacksElements()
		{
			var panel = Panel(DxOrientation.Horizontal, 10, 20, 30);
			float w = 0, h = 0;
			panel.Layout(ref w, ref h, 1f);
			Assert.Equal(new[] { 66f, 32f }, new[] { w, h });
			Assert.Equal(new[] { 1f, 13f, 35f }, panel.Elements.InnerList.Select(e => e.PixelLeft));
			Assert.Equal(new[] { 10f, 20f, 30f }, panel.Elements.InnerList.Select(e => e.PixelWidth));

			Assert.Equal(new[] { 1f, 13f, 35f }, Layout(Panel(DxOrientation.Vertical, 10, 20, 30), 0, 0, false));
		}

		[Fact]
		public void AlignmentSpreadRightToLeftAndInverseFlow()
		{
			var panel = Panel(DxOrientation.Horizontal, 10, 20);
			panel.HorizontalAlignment = DxAlignment.Far;
			Assert.Equal(new[] { 66f, 78f }, Layout(panel, 99, 40, true));
			panel.HorizontalAlignment = DxAlignment.Center;
			Assert.Equal(new[] { 33.5f, 45.5f }, Layout(panel, 99, 40, true));

			panel.RightToLeft = true;
			panel.HorizontalAlignment = DxAlignment.Near;
			Assert.Equal(new[] { 88f, 66f }, Layout(panel, 99, 40, true));
			panel.InverseFlow = true;
			Assert.Equal(new[] { 66f, 78f }, Layout(panel, 99, 40, true));

			panel = Panel(DxOrientation.Horizontal, 10, 20);
			panel.HorizontalAlignment = DxAlignment.Spread;
			Layout(panel, 94, 40, true);
			Assert.Equal(new[] { 30f, 60f }, panel.Elements.InnerList.Select(e => e.PixelWidth));
			panel.JustifyToSpread = true;
			Assert.Equal(new[] { 1f, 73f }, Layout(panel, 94, 40, true));
			panel.VerticalAlignment = DxAlignment.Far;
			Assert.Equal(new[] { 29f, 19f }, Layout(panel, 94, 40, false));

			panel = Panel(DxOrientation.Vertical, 10, 20);
			panel.HorizontalAlignment = DxAlignment.Far;
			Assert.Equal(new[] { 39f, 29f }, Layout(panel, 50, 0, true));
		}

		private class TableResources : ResourceManager
		{
			public override string GetString(string name, CultureInfo culture)
			{
				return name == "ZoomDialog.Rotate180Item" ? "Drehen 180°" : null;
			}
		}

		[Fact]
		public void StringsComeThroughTheStringsManager()
		{
			Assert.Equal("Rotate 90° Clockwise", Localization.Strings.ZoomDialog.Rotate90ClockwiseItem);
			Localization.Strings.ResourceManager = new TableResources();
			try
			{
				Assert.Equal("Drehen 180°", Localization.Strings.ZoomDialog.Rotate180Item);
				Assert.Equal("Export Report to File", Localization.Strings.Misc.Export);
			}
			finally
			{
				Localization.Strings.ResourceManager = null;
			}
		}
	}
}
