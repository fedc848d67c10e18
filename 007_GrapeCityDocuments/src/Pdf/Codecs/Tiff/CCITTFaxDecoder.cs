namespace GrapeCity.Documents.Pdf.Codecs.Tiff
{
	/// <summary>
	/// Decodes Group 4 (T.6) fax data into rows of 1-bit pixels, 1 for black; the work is done by
	/// <see cref="TIFFFaxDecompressor"/>.
	/// </summary>
	internal class CCITTFaxDecoder
	{
		private readonly int _fillOrder;
		private readonly int _width;
		private readonly int _height;
		private bool _align;

		public CCITTFaxDecoder(int fillOrder, int w, int h)
		{
			_fillOrder = fillOrder;
			_width = w;
			_height = h;
		}

		/// <summary>
		/// Whether each encoded row starts on a byte (EncodedByteAlign).
		/// </summary>
		public void setAlign(bool align)
		{
			_align = align;
		}

		public void decodeT6(byte[] buffer, byte[] compData, int startX, int height)
		{
			var d = new TIFFFaxDecompressor();
			d.SetOptions(_fillOrder, 4, 0, 0);
			d.DecodeRaw(buffer, compData, _width, height);
			if (d.fails > 0)
				throw new System.Exception("Invalid CCITT Group 4 data.");
		}
	}
}
