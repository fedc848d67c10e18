using System;
using System.IO;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Security
{
	/// <summary>
	/// A security handler read from the Encrypt dictionary. Create picks the standard handler's
	/// revision from R; other filters are not supported.
	/// </summary>
	internal abstract class SecurityHandlerBase : IDisposable
	{
		private protected string m_Filter;
		private protected int m_Version;
		private protected int m_EncryptionKeyLength = 40;

		public static SecurityHandlerBase Create(PdfDocument doc, IPdfDictHolder pdh)
		{
			var filter = pdh.GetName("Filter", null);
			if (filter != "Standard")
				throw new PdfException(string.Format("Unsupported security handler: {0}.", filter));
			SecurityHandlerBase res;
			switch (pdh.GetInt("R"))
			{
				case 2:
					res = new StandardSecurityHandlerRev2();
					break;
				case 3:
					res = new StandardSecurityHandlerRev3();
					break;
				case 4:
					res = new StandardSecurityHandlerRev4();
					break;
				case 5:
				case 6:
					res = new StandardSecurityHandlerRev5();
					break;
				default:
					throw new PdfException(string.Format(Strings.Parser_StandardSecurityHandlerUnsupportedRevision, pdh.GetInt("R")));
			}
			res.Build(doc, pdh);
			return res;
		}

		/// <summary>
		/// Reads the handler's entries (V, Length) from the Encrypt dictionary.
		/// </summary>
		internal virtual void Build(PdfDocument doc, IPdfDictHolder pdh)
		{
			m_Version = pdh.GetInt("V", m_Version);
		}

		internal abstract void InitializeEncrypt(PdfDocument doc);

		/// <summary>
		/// Checks the password and makes the keys; throws PdfPasswordException for a wrong one.
		/// </summary>
		internal abstract void InitializeDecrypt(PdfDocument doc, PdfPassword password);

		internal abstract void DecryptString(PdfString ps, int objID, int gen);

		internal abstract void DecryptStream(Stream src, Stream dst, int length, EncryptionStreamType est, int objID, int gen);

		internal abstract byte[] EncryptString(byte[] data, int objID, int gen);

		internal abstract byte[] EncryptStream(byte[] data, int length, EncryptionStreamType est, int objID, int gen);

		internal abstract int GetEncryptedStreamLength(int length, EncryptionStreamType est);

		public int EncryptionKeyLength => m_EncryptionKeyLength;

		public virtual void AssignFrom(SecurityHandlerBase source)
		{
			m_EncryptionKeyLength = source.m_EncryptionKeyLength;
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
