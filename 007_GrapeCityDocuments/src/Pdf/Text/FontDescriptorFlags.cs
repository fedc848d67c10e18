/*
 * Font descriptor bits combined with OR; bit 0x10 and bits 0x80 through 0x8000 have no name.
 */
using System;

namespace GrapeCity.Documents.Pdf.Text
{
	[Flags]
	internal enum FontDescriptorFlags
	{
		None = 0x0,
		FixedPitch = 0x1,
		Serif = 0x2,
		Symbolic = 0x4,
		Script = 0x8,
		Nonsymbolic = 0x20,
		Italic = 0x40,
		AllCap = 0x10000,
		SmallCap = 0x20000,
		ForceBold = 0x40000
	}
}
