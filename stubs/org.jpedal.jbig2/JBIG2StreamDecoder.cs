// Stand-in for org.jpedal.jbig2 (the jpedal JBIG2 decoder): the called members, handed on to JBig2Decoder.NETStandard.
using org.jpedal.jbig2.image;

namespace org.jpedal.jbig2.decoders
{
	/// <summary>
	/// Decodes a JBIG2 stream (with the shared global segments, if any) into its pages.
	/// </summary>
	public class JBIG2StreamDecoder
	{
		private readonly JBig2Decoder.NETStandard.JBIG2StreamDecoder _decoder = new JBig2Decoder.NETStandard.JBIG2StreamDecoder();

		public byte[] GlobalData { get; set; }

		public void decodeJBIG2(byte[] data)
		{
			if (GlobalData != null)
				_decoder.SetGlobalData(GlobalData);
			_decoder.DecodeJBIG2(data, out _, out _);
		}

		/// <summary>
		/// The page information segment of the page with that number (1-based).
		/// </summary>
		public PageInformationSegment findPageSegement(int page)
		{
			return new PageInformationSegment(_decoder.FindPageSegement(page));
		}
	}

	/// <summary>
	/// A page of the stream, with its bitmap.
	/// </summary>
	public class PageInformationSegment
	{
		private readonly JBig2Decoder.NETStandard.PageInformationSegment _segment;

		internal PageInformationSegment(JBig2Decoder.NETStandard.PageInformationSegment segment)
		{
			_segment = segment;
		}

		public JBIG2Bitmap PageBitmap => new JBIG2Bitmap(_segment.GetPageBitmap());
	}
}
