/*
 * Bit values for a font header's flags field, kept as int constants. Bits 32 through 1024 have no
 * name, so the values jump from 16 to 2048.
 */
namespace GrapeCity.Documents.Text
{
	internal static class HeaderFlags
	{
		public const int None = 0;

		public const int BaselineAtY0 = 1;

		public const int LeftSidebearingAtX0 = 2;

		public const int DependOnPointSize = 4;

		public const int IntegerPpemSizes = 8;

		public const int AlterAdvanceWidth = 16;

		public const int LosslessFontData = 2048;

		public const int FontConverted = 4096;

		public const int OptimizedForClearType = 8192;

		public const int LastResortFont = 16384;
	}
}
