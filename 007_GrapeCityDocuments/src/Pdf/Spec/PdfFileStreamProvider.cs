using System.IO;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// Hands out the unfiltered contents of a file as a stream.
	/// </summary>
	internal class PdfFileStreamProvider : IPdfStreamProvider
	{
		public PdfFileStreamProvider(string fileName)
		{
			FileName = fileName;
		}

		public string FileName { get; }

		public IPdfStream GetPdfStream()
		{
			return new PdfMemoryStream(File.ReadAllBytes(FileName), null, null);
		}

		public Stream GetStream()
		{
			return new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
		}
	}
}
