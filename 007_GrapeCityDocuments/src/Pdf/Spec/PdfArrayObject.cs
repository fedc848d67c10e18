namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect array, kept with its ID.
	/// </summary>
	internal class PdfArrayObject : PdfObject, IPdfArrayHolder
	{
		public PdfArrayObject(PdfObjID objID, PdfArray value)
			: base(objID)
		{
			Value = value;
		}

		public PdfArray Value { get; }

		PdfObjID IPdfArrayHolder.ObjID => ObjID;

		public override object GetValue()
		{
			return Value;
		}
	}
}
