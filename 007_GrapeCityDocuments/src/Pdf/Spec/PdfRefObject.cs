namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect object whose value is a reference.
	/// </summary>
	internal class PdfRefObject : PdfObject
	{
		public readonly PdfRef Value;

		public PdfRefObject(PdfObjID objID, PdfRef value)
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
