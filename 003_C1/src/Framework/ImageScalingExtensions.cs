using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// Turns the <see cref="ImageScaling"/> names that describe when to scale (None, ScaleAlways,
	/// DownsizeOnly, UpsizeOnly, TileAlways, TileHorizontally, TileVertically, Grow, Center, Uniform) into the ways an
	/// image is drawn (Clip, Scale, Stretch, Tile, TileStretch...).
	/// </summary>
	internal static class ImageScalingExtensions
	{
		/// <summary>
		/// Gets the way an image of a size is drawn into an area of a size.
		/// </summary>
		public static ImageScaling ToBasic(this ImageScaling scale, Size image, Size area)
		{
			switch (scale)
			{
				case ImageScaling.None: return ImageScaling.Clip;
				case ImageScaling.Center: return ImageScaling.Clip;
				case ImageScaling.ScaleAlways: return ImageScaling.Scale;
				case ImageScaling.Uniform: return ImageScaling.Scale;
				case ImageScaling.DownsizeOnly:
					return image.Width > area.Width || image.Height > area.Height ? ImageScaling.Scale : ImageScaling.Clip;
				case ImageScaling.UpsizeOnly:
					return image.Width < area.Width && image.Height < area.Height ? ImageScaling.Scale : ImageScaling.Clip;
				case ImageScaling.TileAlways: return ImageScaling.Tile;
				case ImageScaling.TileHorizontally: return ImageScaling.TileStretchHorizontal;
				case ImageScaling.TileVertically: return ImageScaling.TileStretchVertical;
				case ImageScaling.Grow: return ImageScaling.Stretch;
				default: return scale;
			}
		}
	}
}
