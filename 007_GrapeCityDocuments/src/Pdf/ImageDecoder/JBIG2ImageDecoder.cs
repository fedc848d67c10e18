/*
 * Decodes a JBIG2 stream for MonoImageDecoder. It reads the whole stream, adds any JBIG2Globals
 * stream from the decode parameters as shared global data, and returns the bitmap of page 1.
 */
using GrapeCity.Documents.Pdf.Spec;
using org.jpedal.jbig2.image;

namespace GrapeCity.Documents.Pdf.ImageDecoder
{
	internal class JBIG2ImageDecoder : MonoImageDecoder
	{
		public static readonly JBIG2ImageDecoder Instance = new JBIG2ImageDecoder();

		protected override void DecodeData(PdfDocument doc, IPdfStream stream, int width, int height, bool inverse, out byte[] decodedData)
		{
			byte[] globalData = null;
			// Without a JBIG2Globals entry, globalData stays null and the stream is decoded alone.
			if (stream.DecodeParams?.TryGetPdfStreamObject(PdfName.JBIG2Globals, out var decodeObj) == true)
			{
				using (var jbigGlobals = decodeObj.GetStream())
				{
					globalData = jbigGlobals.ToArray();
				}
			}

			var decoder = new org.jpedal.jbig2.decoders.JBIG2StreamDecoder { GlobalData = globalData};

			var buffer = new byte[stream.Stream.Length];
			stream.Stream.Read(buffer, 0, buffer.Length);
			decoder.decodeJBIG2(buffer);
			JBIG2Bitmap result = decoder.findPageSegement(1).PageBitmap;

			// The page data is requested with the negated inverse flag.
			decodedData = result.getData(!inverse);
		}
	}
}
