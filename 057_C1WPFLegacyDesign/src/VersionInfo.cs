/*
 * Holds the design assembly's version string as a compile-time constant.
 */
namespace C1.WPF.Legacy.Design
{
	class VersionInfo
	{
		internal const string Version = "20203.727";
	}
}
