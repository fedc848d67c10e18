/*
 * Three choices for which fields a signature locks: all, only the listed ones, or all but those
 * listed.
 */
namespace GrapeCity.Documents.Pdf.AcroForms
{
  internal enum SignatureLockedFieldsType
	{
		All,
		SpecifiedOnly,
		AllButSpecified,
	}
}
