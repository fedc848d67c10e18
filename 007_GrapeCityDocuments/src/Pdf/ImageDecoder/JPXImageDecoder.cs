/*
 * Decodes a JPEG 2000 stream by letting the J2kImage reader fill a new bitmap from the whole
 * stream. The image definition, the requested size and every mask argument are ignored, and
 * maskColorsAreUsed is always false.
 */
using System.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.Jpeg2k;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{
	internal class JPXImageDecoder : ImageDecoder
	{
		public static readonly JPXImageDecoder Instance = new JPXImageDecoder();

		protected override GcBitmap DecodeInt(PdfDocument doc, IPdfImageDef pid, IPdfStream stream, Color currentUnmaskedColor, Color maskedColor, Mask imageMask, int width, int height, SoftMask softMask, out bool maskColorsAreUsed)
		{
			maskColorsAreUsed = false;
			PortableImage j2kimg = null;
			j2kimg = J2kImage.FromStream(stream.Stream, null);
			var bmp = PdfUtil.CreateBitmap();
			j2kimg.ToGcBitmap(bmp, false);
			return bmp;
		}
	}
}
