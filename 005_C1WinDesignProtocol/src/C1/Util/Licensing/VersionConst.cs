/*
 * Holds version strings: VerString joins "5.0" and ".20203.468" into "5.0.20203.468", equal to
 * VersionStr.
 */
namespace C1.Util.Licensing
{
	internal static class VersionConst
	{
		private const string _build = ".20203.468";
		internal const string VerString = _majorMinor + _build;
        internal const string VersionStr = "5.0.20203.468";
        private const string _majorMinor = "5.0";
	}
}
