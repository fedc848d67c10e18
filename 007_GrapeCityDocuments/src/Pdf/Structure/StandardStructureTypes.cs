/*
 * Standard structure type names as strings; the grouping elements Document, Part and Art sit in a
 * nested class.
 */
namespace GrapeCity.Documents.Pdf.Structure
{
	internal static class StandardStructureTypes
	{
		public static class GroupingElements
		{
			public const string Document = "Document";

			public const string Part = "Part";

			public const string Art = "Art";
		}

		public const string Artifact = "Artifact";
	}
}
