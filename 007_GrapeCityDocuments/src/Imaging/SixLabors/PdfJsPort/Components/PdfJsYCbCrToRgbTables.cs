using System;

namespace GrapeCity.Documents.Imaging.SixLabors.PdfJsPort.Components
{
	/// <summary>
	/// JPEG colour conversions (JFIF, ITU-R BT.601): YCbCr to RGB, and Adobe's YCCK to CMYK,
	/// where YCC is converted to RGB and inverted to CMY while K passes through.
	/// </summary>
	internal static class PdfJsYCbCrToRgbTables
	{
		public static void YCbCr_to_RGB(byte y, byte cb, byte cr, out byte r, out byte g, out byte b)
		{
			float fcb = cb - 128f, fcr = cr - 128f;
			r = Clamp(y + 1.402f * fcr);
			g = Clamp(y - 0.344136f * fcb - 0.714136f * fcr);
			b = Clamp(y + 1.772f * fcb);
		}

		public static void YccK_to_CMYK(byte y, byte cb, byte cr, byte k, out byte c, out byte m, out byte yellow)
		{
			YCbCr_to_RGB(y, cb, cr, out var r, out var g, out var b);
			c = (byte)(255 - r);
			m = (byte)(255 - g);
			yellow = (byte)(255 - b);
		}

		private static byte Clamp(float v)
		{
			return (byte)Math.Max(0, Math.Min(255, (int)Math.Round(v)));
		}
	}
}
