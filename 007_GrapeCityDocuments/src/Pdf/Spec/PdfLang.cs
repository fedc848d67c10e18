namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// A language identifier (the Lang entry, such as "en-US").
	/// </summary>
	internal class PdfLang
	{
		public PdfLang(string value)
		{
			Value = value;
		}

		public string Value { get; }

		public override string ToString()
		{
			return Value;
		}
	}
}
