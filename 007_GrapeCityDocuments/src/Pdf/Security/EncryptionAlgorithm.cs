/*
 * Selects RC4 or AES as the cipher for PDF encryption.
 */
namespace GrapeCity.Documents.Pdf.Security
{
	internal enum EncryptionAlgorithm
	{
		RC4,
		AES
	}
}
