using System;
using System.Drawing;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Filters;
using GrapeCity.Documents.Pdf.Graphics.ColorSpaces;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{
	/// <summary>
	/// Holds the precomputed linear map for one component: decoded = Dmin + sample * Koef.
	/// </summary>
	internal struct ColorComponentDecode
	{
		public float Dmin;
		public float Koef;   // readable by processors: do not change order 

		public ColorComponentDecode(float dmin, float koef)
		{
			Dmin = dmin;
			Koef = koef;
		}
	}

	/// <summary>
	/// Provides support for image decoding
	/// </summary>
	internal abstract class ImageDecoder
	{

		/// <summary>
		/// Returns new <see cref="GcBitmap"/> that contains image <paramref name="pid"/> data and has <paramref name="width"/> and <paramref name="height"/> size.
		/// </summary>
		/// <param name="doc">Instance that is used to construct <see cref="GcBitmap"/></param>
		/// <param name="pid">Image definition</param>
		/// <param name="stream">Encoded image data stream</param>
		/// <param name="currentUnmaskedColor">
		/// If <paramref name="imageMask"/> is not null this parameter should be equal to color of the image context before drawing this image.
		/// If <paramref name="imageMask"/> is null this parameter is ignored.
		/// </param>
		/// <param name="imageMask">
		/// If image <paramref name="pid"/>. <see cref="PdfImage.ImageMask"/> is true unmasked pixel depends on this parameter.
		/// If <see cref="PdfImage.ImageMask"/> is false this parameter should be null. Other values are invalid.
		/// </param>
		/// <param name="maskedColor">
		/// If <paramref name="imageMask"/> is not null this parameter should be equal to color that is used for masked image pixels.
		/// If <paramref name="imageMask"/> is null this parameter is ignored.
		/// </param>
		/// <param name="width">
		///  Result image width
		/// </param>
		/// <param name="height">
		/// Result image height
		/// </param>
		/// <param name="softMask">If not null describes alpha-channel</param>
		/// <param name="maskColorsAreUsed">Indicates if mask color values are used during the decoding</param>
		/// <returns>Returns new <see cref="GcBitmap"/> that contains image <paramref name="pid"/> data and has <paramref name="width"/> and <paramref name="height"/> size.</returns>
		protected abstract GcBitmap DecodeInt(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, Color currentUnmaskedColor, Color maskedColor, Mask imageMask, int width, int height, SoftMask softMask, out bool maskColorsAreUsed);

		/// <summary>
		/// Returns decoder that is used to <paramref name="pid">image definition</paramref>.
		/// </summary>
		/// <param name="pid">Image definition</param>
		/// <param name="stream">Encoded image data stream</param>
		/// <returns>If filter type is DCT decoder that is tuned to decode image <paramref name="pid"/></returns>
		private static ImageDecoder GetDecoder(IPdfImageDef pid, IPdfStream stream)
		{
			// Raw data can be either a stencil image mask or ordinary samples, so the IsImageMask
			// flag picks the decoder.
			switch (stream.FilterType)
			{
				case PdfName.DCTDecode:
					return DCTImageDecoder.Instance;
				case PdfName.CCITTFaxDecode:
					return CCITTFaxImageDecoder.Instance;
				case PdfName.Raw:
					if (pid.IsImageMask)
					{
						return ImageMaskDecoder.Instance;
					}
					else
					{
						return RawImageDecoder.Instance;
					}
				case PdfName.JBIG2Decode:
					return JBIG2ImageDecoder.Instance;
				case PdfName.JPXDecode:
					return JPXImageDecoder.Instance;
				default:
					throw new Exception(Strings.ImageDecoder_UnsupportedImageFormat);
			}
		}


		/// <summary>
		/// Returns Min, Max array for components.
		/// </summary>
		/// <param name="decode">Spec array: can be null</param>
		/// <param name="colorSpace">Color space: must be specified</param>
		/// <param name="bitsPerComponent">Bits per component</param>
		protected static ColorComponentDecode[] GetDecodeArray(float[] decode, ColorSpace colorSpace, int bitsPerComponent)
		{
			// For 8 bits, maxVal is 255; a Decode pair [0, 1] then gives Koef = 1/255.
			var maxVal = (1 << bitsPerComponent) - 1;

			// A Decode array of the wrong length is ignored in favour of the colour space default
			// rather than rejected.
			if (decode == null || decode.Length != colorSpace.ColorComponentCount * 2)
			{
				decode = colorSpace.GetDefaultDecode(bitsPerComponent);
			}

			var result = new ColorComponentDecode[decode.Length / 2];

			for (int i = 0; i < result.Length; i++)
			{
				var dmin = decode[i * 2];
				var dmax = decode[i * 2 + 1];
				result[i] = new ColorComponentDecode()
				{
					Dmin = dmin,
					Koef = (dmax - dmin) / maxVal
				};
			}

			return result;
		}

		protected virtual Mask DecodeMask(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, int width, int height)
		{
			throw new Exception(String.Format(Strings.ImageDecoder_DecoderNotSupportMasks, GetType().Name));
		}

		protected virtual SoftMask DecodeSoftMask(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, int width, int height)
		{
			throw new Exception(String.Format(Strings.ImageDecoder_DecoderNotSupportSoftMasks, GetType().Name));
		}

		/// <summary>
		/// Writes each row as space-separated 8-digit hex ARGB values, one row per line; data must
		/// point to at least width * height values.
		/// </summary>
		public static unsafe string DumpData(uint* data, int width, int height)
		{
			var sb = new StringBuilder();
			for (int y = 0; y < height; y++)
			{
				sb.Append(String.Format("{0:X8}", *data));
				data++;
				for( int x = 0; x < width - 1; x++ )
				{
					sb.Append(String.Format(" {0:X8}", *data));
					data++;
				}
				sb.Append("\r\n");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Returns new <see cref="GcBitmap"/> that contains image <paramref name="pid"/> data 
		/// </summary>
		/// <param name="doc">Instance that is used to construct <see cref="GcBitmap"/></param>
		/// <param name="pid">Image definition</param>
		/// <param name="currentUnmaskedColor">
		/// If <see cref="PdfImage.IsImageMask"/> is true this parameter should be equal to color of the current drawing graphics before drawing this image.
		/// If <see cref="PdfImage.IsImageMask"/> is false this parameter is ignored.
		/// </param>
		/// <param name="maskedColor">
		/// If <see cref="PdfImage.IsImageMask"/> is true this parameter should be equal to color that is used for masked image pixels. 
		/// If <see cref="PdfImage.IsImageMask"/> is false this parameter is ignored.
		/// </param>
		/// <param name="maskColorsAreUsed">Indicates if mask color values are used during the decoding</param>
		/// <returns>Returns new <see cref="GcBitmap"/> that contains image <paramref name="pid"/> data.</returns>
		public static GcBitmap Decode(PdfDocument doc, IPdfImageDef pid, Color currentUnmaskedColor, Color maskedColor, out bool maskColorsAreUsed)
		{
			int width = pid.Width;

			if (width <= 0)
			{
				throw new Exception(String.Format(Strings.ImageDecoder_InvalidWidth, width));
			}

			int height = pid.Height;

			if (height <= 0)
			{
				throw new Exception(String.Format(Strings.ImageDecoder_InvalidHeight, height));
			}

			var softMask = pid.SoftMask;
			ImageDecoder.SoftMask softMaskData = null;
			// A soft mask of the same size is decoded up front and blended per pixel inside
			// DecodeInt. A soft mask of another size is applied after decoding, further below.
			if (softMask != null && softMask.Width == width && softMask.Height == height)
			{
				using (var stream = softMask.GetStream())
				{
					softMaskData = GetDecoder(softMask, stream).DecodeSoftMask(doc, softMask, stream, width, height);

					// set matte for future resizing
					softMaskData.Matte = softMask.Matte;
				}
			}

			var mask = pid.Mask as PdfImage;
			ImageDecoder.Mask maskData = null;
			// Only a stencil mask of the same size is passed into DecodeInt; a mask of another
			// size is handled after decoding.
			if (mask != null && mask.Width == width && mask.Height == height)
			{
				using (var stream = mask.GetStream())
				{
					maskData = GetDecoder(mask, stream).DecodeMask(doc, mask, stream, mask.Width, mask.Height);
				}
			}

			GcBitmap bitmap;
			using (var stream = pid.GetStream())
			{
				bitmap = GetDecoder(pid, stream).DecodeInt(doc, pid, stream, currentUnmaskedColor, maskedColor, maskData, width, height, softMaskData, out maskColorsAreUsed);
			}

			// When a soft mask exists, any stencil mask is not applied after decoding.
			if (softMask != null)
			{
				// apply soft mask
				if( softMask.Width != width || softMask.Height != height )
				{
					// разные размеры: убрать и ресизить
					// консистентность: result, width, height
					int maxWidth = Math.Max(width, softMask.Width);
					int maxHeight = Math.Max(height, softMask.Height);

					if (bitmap.Width != maxWidth || bitmap.Height != maxHeight)
					{
						// resize
						var resizedBmp = bitmap.Resize(maxWidth, maxHeight, InterpolationMode.NearestNeighbor);
						bitmap.Dispose();
						bitmap = resizedBmp;
					}

					using (var stream = softMask.GetStream())
					{
						// The soft mask is decoded again here because the earlier decode happened
						// only when the sizes matched.
						softMaskData = GetDecoder(softMask, stream).DecodeSoftMask(doc, softMask, stream, softMask.Width, softMask.Height);

						// set matte for future resizing
						softMaskData.Matte = softMask.Matte;
					}

					if (softMask.Width != maxWidth || softMask.Height != maxHeight)
					{
						// resize
						using (var grayscale = PdfUtil.CreateGrayscaleBitmap(softMaskData.Data, softMask.Width, softMask.Height))
						using (var maskBmp = grayscale.ToGcBitmap())
						using (var resizedMask = maskBmp.Resize(maxWidth, maxHeight, InterpolationMode.NearestNeighbor))
						{
							for (int y = 0; y < maxHeight; y++)
							{
								for (int x = 0; x < maxWidth; x++)
								{
									uint resultPixel = bitmap[x, y];
									byte maskedPixel = (byte)resizedMask[x, y];
									// Replaces only the alpha byte; RGB in the low 24 bits is
									// kept.
									resultPixel = ((resultPixel & 0xFFFFFF) | (uint)maskedPixel << 24);
									bitmap[x, y] = resultPixel;
								}
							}
						}
					}
					else
					{
						for (int y = 0; y < maxHeight; y++)
						{
							for (int x = 0; x < maxWidth; x++)
							{
								uint resultPixel = bitmap[x, y];
								resultPixel = ((resultPixel & 0xFFFFFF) | (uint)softMaskData.GetAlpha(x, y) << 24);
								bitmap[x, y] = resultPixel;
							}
						}
					}
				}
			}
			else if (mask != null)
			{
				// apply stencil mask
				if (mask.Width != width || mask.Height != height)
				{
					// разные размеры: убрать и ресизить
					// консистентность: result, width, height

					// resize 
					using (var stream = mask.GetStream())
					{
						maskData = GetDecoder(mask, stream).DecodeMask(doc, mask, stream, mask.Width, mask.Height);
					}

					// The comparison uses long products so large dimensions cannot overflow int.
					// When the mask has more pixels, the bitmap is scaled up to the mask size, and
					// the result then has the mask's size, not the image's.
					if ((long)mask.Width * mask.Height > (long)width * height)  // стоит ресайзить маску а не битмап
					{
						int maskWidth = mask.Width;
						int maskHeight = mask.Height;

						// resize
						var resizedBmp = bitmap.Resize(maskWidth, maskHeight, InterpolationMode.NearestNeighbor);
						bitmap.Dispose();
						bitmap = resizedBmp;

						uint maskedColorArgb = (uint)maskedColor.ToArgb();

						for (int y = 0; y < maskHeight; y++)
						{
							for (int x = 0; x < maskWidth; x++)
							{
								if (maskData.IsMasked(x, y))
								{
									bitmap[x, y] = maskedColorArgb;
								}
							}
						}
					}
					else
					{
						using (var maskBmp = PdfUtil.CreateBilevelBitmap(maskData.Data, mask.Width, mask.Height))
						using (var maskGCBmp = maskBmp.ToGcBitmap())
						using (var resizedMask = maskGCBmp.Resize(width, height, InterpolationMode.NearestNeighbor))
						{
							for (int y = 0; y < height; y++)
							{
								for (int x = 0; x < width; x++)
								{
									uint resultPixel = bitmap[x, y];
									// A set mask bit (masked) is white in the resized mask and gives
									// alpha 0; a clear bit (painted) is black and gives alpha 255.
									byte maskedPixel = (byte)((~resizedMask[x, y] & 0x1) * 0xFF);
									resultPixel = ((resultPixel & 0xFFFFFF) | (uint)maskedPixel << 24);
									bitmap[x, y] = resultPixel;
								}
							}
						}
					}
				}
			}

			return bitmap;
		}

		protected class Mask
		{
			public readonly int RowStride;
			public readonly byte[] Data;

			public Mask(byte[] data, int width)
			{
				Data = data;
				// Each row is padded to whole bytes. For example, width 10 gives a stride of 2.
				RowStride = (int)Math.Ceiling(width / 8d);
			}

			public bool IsMasked(int x, int y)
			{
				// Bits are MSB-first: x = 0 tests 0x80 and x = 7 tests 0x01.
				return (Data[RowStride * y + (x / 8)] & (0x80 >> x % 8)) != 0;
			}
		}

		protected class SoftMask
		{
			public readonly int Width;
			public readonly byte[] Data;

			public float[] Matte;

			public SoftMask(byte[] data, int width)
			{
				Data = data;
				Width = width;
			}

			public byte GetAlpha(int x, int y)
			{
				// No bounds check beyond the array itself; x and y must lie within the size the
				// data was decoded for.
				return Data[y * Width + x];
			}
		}
	}
}
