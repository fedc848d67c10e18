namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect object whose value is a name.
	/// </summary>
	internal class PdfNameObject : PdfObject
	{
		public readonly string Value;

		public PdfNameObject(PdfObjID objID, string value)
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
