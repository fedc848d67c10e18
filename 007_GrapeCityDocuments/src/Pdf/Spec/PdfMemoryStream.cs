using System.IO;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// Decoded stream data in memory, with the filter left to the image decoders and its parameters.
	/// </summary>
	internal class PdfMemoryStream : MemoryStream, IPdfStream
	{
		public PdfMemoryStream()
		{
		}

		public PdfMemoryStream(int capacity)
			: base(capacity)
		{
		}

		public PdfMemoryStream(byte[] data, string filterType, IPdfDictHolder decodeParams)
			: base(data)
		{
			FilterType = filterType;
			DecodeParams = decodeParams;
		}

		public string FilterType { get; set; }

		public IPdfDictHolder DecodeParams { get; set; }

		public Stream Stream => this;
	}
}
