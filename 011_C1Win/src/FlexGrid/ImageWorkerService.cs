using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Makes and keeps recoloured copies of glyph images (such as the record cursor in a custom colour).
	/// </summary>
	internal class ImageWorkerService : IDisposable
	{
		private readonly Dictionary<string, Image> _cache = new Dictionary<string, Image>();

		/// <summary>
		/// Gets a copy of an image whose visible pixels take a colour (keeping their transparency).
		/// </summary>
		internal Image GetColoredImage(string key, Image img, Color color)
		{
			if (img == null)
				return null;
			string id = key + "|" + color.ToArgb() + "|" + img.Width + "x" + img.Height;
			Image colored;
			if (_cache.TryGetValue(id, out colored))
				return colored;
			var bmp = new Bitmap(img);
			for (int y = 0; y < bmp.Height; y++)
				for (int x = 0; x < bmp.Width; x++)
				{
					Color p = bmp.GetPixel(x, y);
					if (p.A > 0)
						bmp.SetPixel(x, y, Color.FromArgb(p.A * color.A / 255, color));
				}
			_cache[id] = bmp;
			return bmp;
		}

		public void Dispose()
		{
			foreach (Image img in _cache.Values)
				img.Dispose();
			_cache.Clear();
		}
	}
}
