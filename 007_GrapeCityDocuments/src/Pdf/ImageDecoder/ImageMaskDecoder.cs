/*
 * Turns a one-bit PDF stencil-mask stream into either a packed Mask used by other decoders or a
 * two-color ARGB bitmap. Both paths treat a Decode array of [1 0] as inversion: DecodeMask flips
 * every byte, and DecodeInt swaps the two colors.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{

    internal class ImageMaskDecoder : ImageDecoder
	{
		public static readonly ImageMaskDecoder Instance = new ImageMaskDecoder();

		protected override Mask DecodeMask(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, int width, int height)
		{
			var data = new byte[stream.Stream.Length];
			stream.Stream.Read(data, 0, data.Length);
			// Inverting every byte for Decode [1 0] means a set bit means masked in Mask.IsMasked
			// whatever the Decode array says.
			if (pid.Decode != null && pid.Decode.Length == 2 && pid.Decode[0].EQ(1) && pid.Decode[1].EQ(0))
			{
				for (int i = 0; i < data.Length; i++)
				{
					data[i] = (byte)~data[i];
				}
			}

			return new Mask(data, width);
		}
	
		protected override GcBitmap DecodeInt(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, Color currentUnmaskedColor, Color maskedColor, Mask imageMask, int width, int height, SoftMask softMask, out bool maskColorsAreUsed)
		{
			if (pid.Decode != null && pid.Decode.Length == 2 && pid.Decode[0].EQ(1) && pid.Decode[1].EQ(0))
			{
				var temp = currentUnmaskedColor;
				currentUnmaskedColor = maskedColor;
				maskedColor = temp;
			}
	
			maskColorsAreUsed = true;

			var result = PdfUtil.CreateBitmap(width, height, false);

			try
			{
				// Rows are padded to whole bytes: width 10 gives 2 bytes per row, and the last 6
				// bits of the second byte are skipped by the x < width test.
				int rowStride = width / 8;

				if (width % 8 != 0)
				{
					rowStride++;
				}

				byte[] mask = new byte[rowStride];
				uint currentUnmaskedColorArgb = (uint)currentUnmaskedColor.ToArgb();
				uint maskedColorArgb = (uint)maskedColor.ToArgb();

				for (int y = 0; y < height; y++)
				{
					// A row shorter than rowStride means the stream ended early, and decoding
					// throws.
					if (stream.Stream.Read(mask, 0, rowStride) != rowStride)
					{
						throw new Exception(Strings.ImageDecoder_InvalidImageData);
					}

					for (int x = 0, p = 0; x < width; p++)
					{
						byte bits = mask[p];

						for (byte bitMask = 0x80; bitMask != 0x0 && x < width; bitMask >>= 1, x++)
						{
							// Bit 0x80 is the leftmost pixel; a clear bit paints
							// currentUnmaskedColor and a set bit paints maskedColor.
							result[x, y] = ((bits & bitMask) == 0 ? currentUnmaskedColorArgb : maskedColorArgb);
						}
					}
				}

				return result;
			}
			catch (Exception)
			{
				result.Dispose();
				throw;
			}
		}
	}
}
