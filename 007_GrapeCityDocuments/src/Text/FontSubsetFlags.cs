/*
 * Subset option bits that presets OR together, such as PdfRenderer 0xB = MinimalSubset | CmapName
 * | BitmapGlyphs.
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum FontSubsetFlags
	{
		WholeFont = 0x0,
		MinimalSubset = 0x1,
		CmapName = 0x2,
		Kerning = 0x4,
		BitmapGlyphs = 0x8,
		AdvancedPositioning = 0x10,
		DeviceMetrics = 0x20,
		Svg = 0x40,
		PdfRenderer = 0xB,
		PdfTextField = 0x1F,
		AllFlags = 0x7F
	}
}
