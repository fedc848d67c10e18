namespace GrapeCity.Documents.Pdf
{
	/// <summary>
	/// Names of PDF dictionary keys and filters, without the leading slash.
	/// </summary>
	internal static class PdfName
	{
		/// <summary>
		/// Values must match the file's spelling exactly, since PDF names are case-sensitive;
		/// renaming a constant must not change its value.
		/// </summary>
		public const string CCITTFaxDecode = "CCITTFaxDecode";
		public const string DCTDecode = "DCTDecode";
		public const string JBIG2Decode = "JBIG2Decode";
		public const string JBIG2Globals = "JBIG2Globals";
		public const string JPXDecode = "JPXDecode";
		public const string MCID = "MCID";
		public const string Marked = "Marked";
		public const string Obj = "Obj";
		public const string Pg = "Pg";
		public const string Raw = "Raw";
		public const string Stm = "Stm";
		public const string StmOwn = "StmOwn";
		public const string UserProperties = "UserProperties";
	}
}
