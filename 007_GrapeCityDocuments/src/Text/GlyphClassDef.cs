/*
 * Glyph classes using the OpenType GDEF numeric codes 0 to 4.
 */
namespace GrapeCity.Documents.Text
{
	internal enum GlyphClassDef : byte
	{
		Unclassified = 0,
		Base = 1,
		Ligature = 2,
		Mark = 3,
		Component = 4
	}
}
