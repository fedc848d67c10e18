/*
 * Gathers shared font and layout constants: file-format tags, default sizes and metrics, styling
 * factors, and nesting depth limits.
 */
namespace GrapeCity.Documents.Text
{
	internal static partial class Const
	{
		#region font
		internal const uint TrueTypeTag = 0x00010000u; // '1', '\0', '\0', '\0'
		internal const uint TrueType2Tag = 0x74727565u; // 't', 'r', 'u', 'e'
		internal const uint CFFHeaderTag = 0x4F54544Fu; // 'O', 'T', 'T', 'O'
		internal const uint TTCHeaderTag = 0x74746366u; // 't', 't', 'c', 'f'

		// web fonts
		internal const uint WoffTag = 0x774F4646u; // 'w','O','F','F'
		internal const uint Wof2Tag = 0x774F4632u; // 'w','O','F','2'

		internal const float DefaultFontSize = 12.0f;

		internal const float DefaultSlantAngle = -15f;
		internal const float BoldFontAddAdvanceFactor = 0.017f;
		/// <summary>
		/// The code point of the horizontal ellipsis character, held as an int rather than a char.
		/// </summary>
		internal const int HorizontalEllipsis = 0x2026;

		// miscellaneous
		internal const int OffsetTableSize = 12;
		internal const int TableRecordSize = 16;
		internal const int DefaultCapHeight = 700;
		internal const int DefaultMathBaseline = 225;
		internal const int DefaultXHeight = 450;

		/// <summary>
		/// No DateTimeKind is passed, so this value has Kind Unspecified.
		/// </summary>
		internal static readonly System.DateTime DateTimeBase = new System.DateTime(1904, 1, 1, 0, 0, 0);
		#endregion




		#region layout

		internal const int MaxBracketStackDepth = 63; // 11.3.3
		internal const int MaxEmbeddingDepth = 125; // 11.3.1

		#endregion
	}
}
