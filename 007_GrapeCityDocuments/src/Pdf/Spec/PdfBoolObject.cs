namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect object whose value is a boolean.
	/// </summary>
	internal class PdfBoolObject : PdfObject
	{
		public readonly bool Value;

		public PdfBoolObject(PdfObjID objID, bool value)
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
