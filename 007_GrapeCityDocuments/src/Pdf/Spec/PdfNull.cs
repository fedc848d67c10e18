namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// The PDF null object; there is one instance, so it is compared by reference.
	/// </summary>
	internal sealed class PdfNull
	{
		public static readonly PdfNull Instance = new PdfNull();

		private PdfNull()
		{
		}

		public override string ToString()
		{
			return "null";
		}
	}
}
