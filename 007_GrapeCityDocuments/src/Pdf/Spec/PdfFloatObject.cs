namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect object whose value is a real number.
	/// </summary>
	internal class PdfFloatObject : PdfObject
	{
		public readonly float Value;

		public PdfFloatObject(PdfObjID objID, float value)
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
