/*
 * Read-write nullable StructParent and StructParents numbers carried by a content item.
 */
namespace GrapeCity.Documents.Pdf.Structure
{
	internal interface IContentItem
	{
		int? StructParent { get; set; }

		int? StructParents { get; set; }
	}
}
