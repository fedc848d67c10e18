// Stand-in for org.jpedal.jbig2 (the jpedal JBIG2 decoder): the called members, handed on to JBig2Decoder.NETStandard.
namespace org.jpedal.jbig2.image
{
	/// <summary>
	/// A decoded bi-level bitmap.
	/// </summary>
	public class JBIG2Bitmap
	{
		private readonly JBig2Decoder.NETStandard.JBIG2Bitmap _bitmap;

		internal JBIG2Bitmap(JBig2Decoder.NETStandard.JBIG2Bitmap bitmap)
		{
			_bitmap = bitmap;
		}

		/// <summary>
		/// The rows packed 8 pixels a byte, each row starting on a byte; switchPixelColor inverts the
		/// bits.
		/// </summary>
		public byte[] getData(bool switchPixelColor)
		{
			return _bitmap.GetData(switchPixelColor);
		}
	}
}
