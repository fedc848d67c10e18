/*
 * Tells ordinary streams apart from metadata, embedded-file and cross-reference streams for
 * encryption.
 */
namespace GrapeCity.Documents.Pdf.Security
{
	internal enum EncryptionStreamType
	{
		Default,
		Metadata,
		EmbeddedFile,
		CrossReferenceStream
	}
}
