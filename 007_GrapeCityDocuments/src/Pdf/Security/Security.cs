namespace GrapeCity.Documents.Pdf.Security
{
	/// <summary>
	/// A document's security: the handler the loaded file was encrypted with, and the one it is
	/// written with.
	/// </summary>
	internal class Security
	{
		private readonly PdfDocument _doc;

		public Security(PdfDocument doc)
		{
			_doc = doc;
		}

		public SecurityHandlerBase DecryptHandler { get; set; }

		public SecurityHandlerBase EncryptHandler { get; set; }

		/// <summary>
		/// Drops both handlers, as for a new document.
		/// </summary>
		public void Reset()
		{
			DecryptHandler?.Dispose();
			DecryptHandler = null;
			EncryptHandler = null;
		}
	}
}
