using System.IO;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// Hands out unfiltered data held in memory (such as a built-in ICC profile) as a stream.
	/// </summary>
	internal class PdfMemoryStreamProvider : IPdfStreamProvider
	{
		private readonly byte[] _data;

		public PdfMemoryStreamProvider(byte[] data)
		{
			_data = data;
		}

		public IPdfStream GetPdfStream()
		{
			return new PdfMemoryStream(_data, null, null);
		}

		public Stream GetStream()
		{
			return new MemoryStream(_data, false);
		}
	}
}
