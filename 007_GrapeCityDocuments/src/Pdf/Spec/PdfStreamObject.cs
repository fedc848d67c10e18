using System.IO;
using GrapeCity.Documents.Pdf.Security;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// An indirect stream: its dictionary and the file offset of its data. The data is read,
	/// decrypted and decoded by the parser each time it is asked for.
	/// </summary>
	internal class PdfStreamObject : PdfObject, IPdfDictHolder, IPdfStreamProvider
	{
		public readonly PdfDocument Doc;
		public readonly long Offset;

		/// <summary>
		/// Metadata and embedded-file streams may be encrypted differently (crypt filters).
		/// </summary>
		public EncryptionStreamType EncryptionStreamType = EncryptionStreamType.Default;

		public PdfStreamObject(PdfDocument doc, long offset, PdfObjID objID, PdfDict value)
			: base(objID)
		{
			Doc = doc;
			Offset = offset;
			Value = value;
		}

		public PdfDict Value { get; }

		PdfObjID IPdfDictHolder.ObjID => ObjID;

		public override object GetValue()
		{
			return Value;
		}

		/// <summary>
		/// Cross-reference streams are never encrypted.
		/// </summary>
		public bool IsCrossReferenceStream()
		{
			return Value.TryGetValue("Type", out var type) && (type as string) == "XRef";
		}

		/// <summary>
		/// The decoded data; image filters the parser does not decode stay on the stream's FilterType.
		/// </summary>
		public PdfMemoryStream GetStream()
		{
			return Doc.Parser.GetObjectStream(this, EncryptionStreamType);
		}

		public IPdfStream GetPdfStream()
		{
			return GetStream();
		}

		Stream IPdfStreamProvider.GetStream()
		{
			return GetStream();
		}
	}
}
