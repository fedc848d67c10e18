using System.IO;
using System.Threading;
using Sdcb.SimdCodecs.Jpeg2000;

namespace GrapeCity.Documents.Imaging.Jpeg2k
{
	/// <summary>
	/// Reads JPEG 2000 data (a JP2 file or a bare codestream); the decoding is handed on to
	/// Sdcb.SimdCodecs.Jpeg2000.
	/// </summary>
	internal static class J2kImage
	{
		/// <param name="stream">The JPEG 2000 data.</param>
		/// <param name="options">Not used.</param>
		public static PortableImage FromStream(Stream stream, object options)
		{
			using (var ms = new MemoryStream())
			{
				stream.CopyTo(ms);
				return new PortableImage(Jpeg2000Decoder.Decode(ms.ToArray(), CancellationToken.None));
			}
		}
	}

	/// <summary>
	/// A decoded JPEG 2000 image: gray, gray with alpha, RGB or RGB with alpha samples.
	/// </summary>
	internal class PortableImage
	{
		private readonly Jpeg2000Image _image;

		internal PortableImage(Jpeg2000Image image)
		{
			_image = image;
		}

		public int Width => _image.Width;

		public int Height => _image.Height;

		/// <summary>
		/// Puts the pixels into bitmap, as 32-bit ARGB values.
		/// </summary>
		public void ToGcBitmap(GcBitmap bitmap, bool premultiplied)
		{
			var samples = _image.To8Bit();
			int n = _image.Components;
			int count = _image.Width * _image.Height;
			var pixels = new uint[count];
			bool alpha = n == 2 || n >= 4;
			for (int i = 0; i < count; i++)
			{
				int p = i * n;
				uint r, g, b, a = 255;
				if (n < 3)
				{
					r = g = b = samples[p];
				}
				else
				{
					r = samples[p];
					g = samples[p + 1];
					b = samples[p + 2];
				}
				if (alpha)
					a = samples[p + n - 1];
				pixels[i] = (a << 24) | (r << 16) | (g << 8) | b;
			}
			bitmap.CreateImage(pixels, _image.Width, _image.Height, !alpha, premultiplied);
		}
	}
}
