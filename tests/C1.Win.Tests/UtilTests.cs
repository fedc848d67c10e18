using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Resources;
using C1.Win.Localization;
using C1.Win.Util;
using Xunit;

namespace C1.Win.Tests
{
	internal static class TestStrings
	{
		public static ResourceManager ResourceManager { get; set; }

		public static class Nested
		{
			public static string Greeting { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hello"); } }
		}
	}

	public class UtilTests
	{
		[Fact]
		public void ImagesSurviveTheBase64RoundTripAndRecolorMapsTheChannels()
		{
			var image = new Bitmap(4, 3);
			image.SetPixel(1, 1, Color.Red);
			var copy = (Bitmap)BinarySerializer.ImageFromBase64String(BinarySerializer.ImageToBase64String(image));
			Assert.Equal(image.Size, copy.Size);
			Assert.Equal(Color.Red.ToArgb(), copy.GetPixel(1, 1).ToArgb());

			var src = new Bitmap(2, 1, PixelFormat.Format32bppArgb);
			src.SetPixel(0, 0, Color.Black);
			src.SetPixel(1, 0, Color.White);
			var dst = new Bitmap(2, 1, PixelFormat.Format32bppPArgb);
			new ImageRecolorer(Color.Green, Color.Yellow, Color.Blue, Color.Magenta).MapPixels(src, dst, 2, 1);
			Assert.Equal(Color.Green.ToArgb(), dst.GetPixel(0, 0).ToArgb());
			Assert.Equal(Color.Yellow.ToArgb(), dst.GetPixel(1, 0).ToArgb());
		}

		private class TestResources : ResourceManager
		{
			public override string GetString(string name, CultureInfo culture)
			{
				return name == "Nested.Greeting" ? "Bonjour" : null;
			}
		}

		[Fact]
		public void StringsComeFromTheResourcesUnderTheirNestedNameElseTheDefault()
		{
			TestStrings.ResourceManager = null;
			Assert.Equal("Hello", TestStrings.Nested.Greeting);
			TestStrings.ResourceManager = new TestResources();
			Assert.Equal("Bonjour", TestStrings.Nested.Greeting);
			TestStrings.ResourceManager = null;
		}
	}
}
