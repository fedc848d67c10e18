using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// Loads the editor's images from the assembly's resources (C1.Win.ExpressionEditor.Resources)
	/// and paints them in a colour.
	/// </summary>
	internal class ImageWorkerService
	{
		private static readonly Dictionary<string, Image> s_images = new Dictionary<string, Image>();

		/// <summary>Gets a resource image by file name (such as "Field.png"), or null.</summary>
		public static Image GetImageFromResource(string name)
		{
			Image image;
			if (!s_images.TryGetValue(name, out image))
			{
				var stream = typeof(ImageWorkerService).Assembly.GetManifestResourceStream("C1.Win.ExpressionEditor.Resources." + name);
				image = stream == null ? null : new Bitmap(stream);
				s_images[name] = image;
			}
			return image;
		}

		/// <summary>
		/// Gets a copy of the resource image name.png whose visible pixels take the colour, keeping
		/// their transparency.
		/// </summary>
		public Image GetColoredImage(string name, Color color)
		{
			var source = GetImageFromResource(name + ".png");
			var bmp = new Bitmap(source);
			for (int x = 0; x < bmp.Width; x++)
			{
				for (int y = 0; y < bmp.Height; y++)
				{
					var px = bmp.GetPixel(x, y);
					if (px.A > 0)
						bmp.SetPixel(x, y, Color.FromArgb(px.A * color.A / 255, color.R, color.G, color.B));
				}
			}
			return bmp;
		}
	}
}
