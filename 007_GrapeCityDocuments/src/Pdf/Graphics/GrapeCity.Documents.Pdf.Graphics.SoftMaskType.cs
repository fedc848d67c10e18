/*
 * Two soft mask kinds, with Alpha at 0 and Luminosity at 1.
 */
using SmartAssembly.Attributes;
using System.Reflection;

namespace GrapeCity.Documents.Pdf.Graphics
{
  [Obfuscation(Exclude = true, ApplyToMembers = true), DoNotObfuscateType]
  internal enum SoftMaskType
	{
		Alpha,

		Luminosity
  }
}
