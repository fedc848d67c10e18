/*
 * Lists the names of embedded binary data files, one for each character property such as bidi
 * class, combining class, line break, scripts, vertical orientation and word breaks. All of them
 * share a single dotted resource path and end in .dat.
 */
namespace GrapeCity.Documents.Text
{
	internal static partial class Const
	{
		/// <summary>
		/// Each value is a full dotted resource name. Manifest resource names in .NET are matched
		/// as exact, case-sensitive text, so each string must equal the embedded name character for
		/// character, including its folder segments.
		/// </summary>
		internal static readonly string DecompositionMappingResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.DecompositionMapping.dat";
		internal static readonly string DerivedBidiClassResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.DerivedBidiClass.dat";
		internal static readonly string DerivedCombiningClassResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.DerivedCombiningClass.dat";
		internal static readonly string DerivedJoiningGroupResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.DerivedJoiningGroup.dat";
		internal static readonly string DerivedJoiningTypeResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.DerivedJoiningType.dat";
		internal static readonly string EastAsianWidthResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.EastAsianWidth.dat";
		internal static readonly string ExtendedPictographicResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.ExtendedPictographic.dat";
		internal static readonly string GeneralCategoryResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.GeneralCategory.dat";
		internal static readonly string GraphemeBreakResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.GraphemeBreak.dat";
		internal static readonly string LineBreakResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.LineBreak.dat";
		internal static readonly string PrimaryCompositeResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.PrimaryComposite.dat";
		internal static readonly string ScriptExtensionsResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.ScriptExtensions.dat";
		internal static readonly string ScriptsResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.Scripts.dat";
		internal static readonly string VerticalOrientationResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.VerticalOrientation.dat";
		internal static readonly string WordBreaksResourceName = "GrapeCity.Documents.Common.Text.UCD.BinaryData.WordBreaks.dat";
	}
}
