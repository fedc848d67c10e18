namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect object whose value is null.
	/// </summary>
	internal class PdfNullObject : PdfObject
	{
		public PdfNullObject(PdfObjID objID)
			: base(objID)
		{
		}

		public override object GetValue()
		{
			return PdfNull.Instance;
		}
	}
}
