namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect dictionary, kept with its ID.
	/// </summary>
	internal class PdfDictObject : PdfObject, IPdfDictHolder
	{
		public PdfDictObject(PdfObjID objID, PdfDict value)
			: base(objID)
		{
			Value = value;
		}

		public PdfDict Value { get; }

		PdfObjID IPdfDictHolder.ObjID => ObjID;

		public override object GetValue()
		{
			return Value;
		}
	}
}
