/*
 * Structure element that can be serialized indirectly and can find its StructTreeRoot.
 */
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Structure
{
	internal interface IStructElement : IPdfIndirectSerializableObject
	{
		StructTreeRoot GetStructTreeRoot();
	}
}
