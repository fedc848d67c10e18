/*
 * The five formats an embedded font program can take, from Type1 to OpenType.
 */
using System.Reflection;
using SmartAssembly.Attributes;

namespace GrapeCity.Documents.Pdf.Text
{
	[DoNotObfuscateType]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal enum EmbeddedFontProgramType
	{
		Type1,
		TrueType,
		Type1C,
		CIDFontType0C,
		OpenType
	}
}
