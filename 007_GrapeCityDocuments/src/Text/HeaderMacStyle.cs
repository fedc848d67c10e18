/*
 * Style bits for a font header's macStyle field, kept as int constants; Regular is 0, meaning no
 * bit is set.
 */
namespace GrapeCity.Documents.Text
{
	internal static class HeaderMacStyle
	{
		public const int Regular = 0;

		public const int Bold = 1;

		public const int Italic = 2;

		public const int Underline = 4;

		public const int Outline = 8;

		public const int Shadow = 16;

		public const int Condensed = 32;

		public const int Extended = 64;
	}
}
