/*
 * Font property bits combined with OR, running from 0x1 to 0x40000.
 */
using System;

namespace GrapeCity.Documents.Text
{
	[Flags]
	internal enum FontFlags
	{
		None = 0x0,
		PostScript = 0x1,
		Compressed = 0x2,
		CannotEmbed = 0x4,
		CannotSubset = 0x8,
		FixedPitch = 0x10,
		Vertical = 0x20,
		Italic = 0x40,
		Bold = 0x80,
		/// <summary>
		/// BoldItalic 0xC0 is Bold | Italic, and ItalicOrOblique 0x140 is Italic | Oblique; HasFlag
		/// on either is true only when both bits are set.
		/// </summary>
		BoldItalic = 0xC0,
		Oblique = 0x100,
		ItalicOrOblique = 0x140,
		Underscore = 0x200,
		Strikeout = 0x400,
		Negative = 0x800,
		Hollow = 0x1000,
		LastResort = 0x2000,
		Collection = 0x4000,
		NoBitmapCache = 0x8000,
		NoGlyphInstructions = 0x10000,
		DisableHinting = 0x20000,
		LongOffsets = 0x40000
	}
}
