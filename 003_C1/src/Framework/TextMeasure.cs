using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// Text measuring where runtimes differ: the GDI <see cref="TextRenderer"/> of Windows counts the
	/// spaces at the end of a text in its width, Mono's leaves them out. Paragraphs split their text
	/// after each space, so the spaces between words are counted here where the runtime drops them.
	/// </summary>
	internal static class TextMeasure
	{
		private static bool? s_dropsTrailingSpaces;

		/// <summary>
		/// Gets the width of the spaces at the end of the text when the runtime's TextRenderer
		/// leaves them out; 0 when it counts them, or when the text ends otherwise.
		/// </summary>
		public static int DroppedTrailingSpaceWidth(Graphics g, string text, Font font)
		{
			int n = 0;
			while (n < text.Length && text[text.Length - 1 - n] == ' ')
				n++;
			if (n == 0 || n == text.Length)
				return 0;
			var flags = TextFormatFlags.NoPadding | TextFormatFlags.SingleLine;
			if (s_dropsTrailingSpaces == null)
				s_dropsTrailingSpaces = TextRenderer.MeasureText(g, "x ", font, Size.Empty, flags).Width <= TextRenderer.MeasureText(g, "x", font, Size.Empty, flags).Width;
			if (!s_dropsTrailingSpaces.Value)
				return 0;
			// The width of n spaces is what they add between two letters.
			string spaces = new string(' ', n);
			return TextRenderer.MeasureText(g, "x" + spaces + "x", font, Size.Empty, flags).Width - TextRenderer.MeasureText(g, "xx", font, Size.Empty, flags).Width;
		}
	}
}
