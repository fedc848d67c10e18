using System;
using System.Globalization;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// A PDF date (D:YYYYMMDDHHmmSSOHH'mm), kept as the text read so it is written back unchanged.
	/// </summary>
	internal struct PdfDateTime
	{
		private readonly string _text;

		public PdfDateTime(string text)
		{
			_text = text;
		}

		public PdfDateTime(DateTime value)
		{
			_text = "D:" + value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + (value.Kind == DateTimeKind.Utc ? "Z" : string.Empty);
		}

		/// <summary>
		/// The date, or null when the text is not a valid PDF date.
		/// </summary>
		public DateTime? DateTime => PdfUtil.TryPdfStringToDateTime(new PdfString(_text ?? string.Empty), out var value) ? value : (DateTime?)null;

		public static bool operator ==(PdfDateTime a, PdfDateTime b) => a._text == b._text;

		public static bool operator !=(PdfDateTime a, PdfDateTime b) => a._text != b._text;

		public override bool Equals(object obj) => obj is PdfDateTime d && d._text == _text;

		public override int GetHashCode() => _text?.GetHashCode() ?? 0;

		public override string ToString()
		{
			return _text;
		}
	}
}
