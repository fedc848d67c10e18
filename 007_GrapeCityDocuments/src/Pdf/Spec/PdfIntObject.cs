namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect object whose value is an integer.
	/// </summary>
	internal class PdfIntObject : PdfObject
	{
		public readonly int Value;

		public PdfIntObject(PdfObjID objID, int value)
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
