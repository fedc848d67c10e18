/*
 * Printing can be allowed fully, refused, or allowed only at low resolution.
 */
namespace GrapeCity.Documents.Pdf.Security
{
	internal enum PrintingPermissions
	{
		Enabled,
		Disabled,
		LowResolution
	}
}
