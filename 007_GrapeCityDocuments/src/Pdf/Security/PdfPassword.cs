namespace GrapeCity.Documents.Pdf.Security
{
	/// <summary>
	/// A password given as text or as raw bytes; Create gives null for a null value, which the
	/// handlers take as "no password" (the empty user password).
	/// </summary>
	internal class PdfPassword
	{
		private PdfPassword(string stringValue, byte[] bytesValue)
		{
			StringValue = stringValue;
			BytesValue = bytesValue;
		}

		public string StringValue { get; }

		public byte[] BytesValue { get; }

		/// <summary>
		/// The length of the password in characters or bytes.
		/// </summary>
		public int Length => BytesValue?.Length ?? StringValue.Length;

		public static PdfPassword Create(string value)
		{
			return value == null ? null : new PdfPassword(value, null);
		}

		public static PdfPassword Create(byte[] value)
		{
			return value == null ? null : new PdfPassword(null, value);
		}

		public PdfPassword Clone()
		{
			return new PdfPassword(StringValue, (byte[])BytesValue?.Clone());
		}
	}
}
