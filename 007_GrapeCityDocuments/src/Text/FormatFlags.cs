/*
 * Text formatting bits, including multi-bit fields such as GlyphWidthMask 0x70 and SubSuperMask
 * 0x6000, which is Subscript | Superscript.
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum FormatFlags
	{
		None = 0x0,
		Bold = 0x1,
		Italic = 0x2,
		Strikethrough = 0x4,
		Underline = 0x8,
		GlyphWidthMask = 0x70,
		TransformToFullWidth = 0x80,
		Upright = 0x100,
		Sideways = 0x200,
		FontSizeInGraphicUnits = 0x400,
		SameSizeForFallback = 0x800,
		TextRunAsCluster = 0x1000,
		Subscript = 0x2000,
		Superscript = 0x4000,
		SubSuperMask = 0x6000,
		Hollow = 0x8000,
		UseTypoMetrics = 0x10000,
		UseVerticalLineGapForSideways = 0x20000,
		SkipNormalization = 0x40000,
		NoBitmapCache = 0x80000,
		DisableFontHinting = 0x100000,
		PreventFontSbits = 0x200000,
		CompareH = 0x39E47F,
		CompareV = 0x3BE7FF,
		/// <summary>
		/// CompareHGpos 0x16403 is Bold | Italic | FontSizeInGraphicUnits | Subscript | Superscript
		/// | UseTypoMetrics; CompareVGpos 0x16703 adds Upright | Sideways (0x300).
		/// </summary>
		CompareHGpos = 0x16403,
		CompareVGpos = 0x16703,
		CompareGsub = 0x63F0
	}
}
