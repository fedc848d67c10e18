namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect reference (n g R). It is resolved through the document's parser when read.
	/// </summary>
	internal class PdfRef
	{
		public readonly PdfObjID RefID;
		public readonly PdfDocument Doc;

		public PdfRef(PdfObjID refID, PdfDocument doc)
		{
			RefID = refID;
			Doc = doc;
		}

		/// <summary>
		/// Reads the referenced object, false when the reference points at nothing.
		/// </summary>
		public GrapeCity.Documents.Pdf.Parser.PdfParser Parser => Doc?.Parser;

		public bool TryGetReferencedObj(out PdfObject obj)
		{
			obj = Doc?.Parser?.ReadPdfObject(RefID);
			return obj != null;
		}

		/// <summary>
		/// The referenced object's value: the object itself for streams, dictionaries and arrays
		/// kept with their ID, the plain value otherwise.
		/// </summary>
		public bool TryGetValue(out object value)
		{
			if (!TryGetReferencedObj(out var obj))
			{
				value = null;
				return false;
			}
			value = obj is PdfStreamObject || obj is PdfDictObject || obj is PdfArrayObject ? obj : obj.GetValue();
			return true;
		}

		public object GetValue()
		{
			return TryGetValue(out var value) ? value : PdfNull.Instance;
		}

		public bool TryGetReferencedDict(out IPdfDictHolder dict)
		{
			dict = TryGetReferencedObj(out var obj) ? obj as IPdfDictHolder : null;
			return dict != null;
		}

		public override string ToString()
		{
			return string.Format("{0} {1} R", RefID.ObjID, RefID.Gen);
		}
	}
}
