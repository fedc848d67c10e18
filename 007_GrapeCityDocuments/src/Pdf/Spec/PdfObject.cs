namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect object read from the file: its ID and its value.
	/// </summary>
	internal abstract class PdfObject
	{
		public readonly PdfObjID ObjID;

		protected PdfObject(PdfObjID objID)
		{
			ObjID = objID;
		}

		/// <summary>
		/// The object's direct value (int, float, bool, name string, PdfString, PdfArray, PdfDict,
		/// PdfRef or PdfNull).
		/// </summary>
		public abstract object GetValue();
	}
}
