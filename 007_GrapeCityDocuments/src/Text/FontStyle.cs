/*
 * Bold and Italic bits; BoldItalic is 3, with both set.
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum FontStyle
	{
		Regular = 0x0,
		Bold = 0x1,
		Italic = 0x2,
		BoldItalic = 0x3
	}
}
