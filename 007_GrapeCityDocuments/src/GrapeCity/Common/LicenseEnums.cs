/*
 * License activation states, plus license dialog kinds and web-link targets. Zero means no
 * license, plain info or no link.
 */
namespace GrapeCity.Common
{
	enum ActivationState
	{
		NoLicense = 0,
		InvalidLicense = 1,
		ProductActivated = 2,
		ProductExpired = 3,
		TrialActivated = 4,
		TrialExpired = 5
	}
}

namespace GrapeCity.Common.Resources
{
	enum LicenseDialogKind
	{
		Info = 0,
		Warning = 1,
		Error = 2
	}

	enum LicenseDialogWebLinkTarget
	{
		None = 0,
		GotoWebFAQ = 1,
		GotoWebActivation = 2,
		GotoWebShop = 3
	}
}
