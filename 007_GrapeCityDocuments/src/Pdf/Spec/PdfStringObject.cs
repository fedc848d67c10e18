namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect object whose value is a string.
	/// </summary>
	internal class PdfStringObject : PdfObject
	{
		public readonly PdfString Value;

		public PdfStringObject(PdfObjID objID, PdfString value)
			: base(objID)
		{
			Value = value;
		}

		public override object GetValue()
		{
			return Value;
		}
	}
}
