/*
 * Defines license dialog severities and which web link a dialog offers, if any.
 */
namespace GrapeCity.Common.Resources
{
	internal enum LicenseDialogKind
	{
		Info,
		Warning,
		Error
	}

	internal enum LicenseDialogWebLinkTarget
	{
		None,

		GotoWebFAQ,

		GotoWebActivation,

		GotoWebShop
	}
}
