using System;
using System.Collections.Generic;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Renderer;

namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Keeps decoded images between draws of pages, keyed by the images' cache keys, so an image
	/// used on several pages or drawn again is decoded once. The cache owns the images.
	/// </summary>
	internal class RenderingCache : IDisposable
	{
		private readonly Dictionary<object, GcBitmap> _images = new Dictionary<object, GcBitmap>();

		internal GcBitmap GetImage(ContentStreamRenderer csr, IPdfImageEx pdfImage, object key)
		{
			lock (_images)
			{
				if (_images.TryGetValue(key, out var image))
					return image;
				image = csr.DecodeImage(pdfImage, out bool dispose);
				if (image != null && !dispose)
					image = image.Clone();
				_images[key] = image;
				return image;
			}
		}

		public void Dispose()
		{
			lock (_images)
			{
				foreach (var image in _images.Values)
					image?.Dispose();
				_images.Clear();
			}
		}
	}
}
