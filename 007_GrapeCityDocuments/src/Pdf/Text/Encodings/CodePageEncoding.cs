using System.Text;

namespace GrapeCity.Documents.Pdf.Text.Encodings
{
	/// <summary>
	/// A PDF single-byte encoding that follows a code page: each code from 32 on gets the glyph name
	/// of the character the code page gives it.
	/// </summary>
	internal abstract class CodePageEncoding : Encoding
	{
		protected CodePageEncoding(int codePage)
		{
			System.Text.Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			var cp = System.Text.Encoding.GetEncoding(codePage);
			var names = GlyphList.CreateReverse();
			for (int code = 32; code < 256; code++)
			{
				var ch = cp.GetString(new[] { (byte)code });
				if (ch.Length == 1 && names.TryGetValue(ch[0], out var name))
					Register((byte)code, name);
			}
		}
	}

	/// <summary>
	/// WinAnsiEncoding: Windows code page 1252.
	/// </summary>
	internal class WinAnsiEncoding : CodePageEncoding
	{
		public static readonly WinAnsiEncoding Instance = new WinAnsiEncoding();

		private WinAnsiEncoding()
			: base(1252)
		{
		}
	}

	/// <summary>
	/// MacRomanEncoding: the Mac OS Roman code page.
	/// </summary>
	internal class MacRomanEncoding : CodePageEncoding
	{
		public static readonly MacRomanEncoding Instance = new MacRomanEncoding();

		private MacRomanEncoding()
			: base(10000)
		{
		}
	}
}
