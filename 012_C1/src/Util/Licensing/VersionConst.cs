/*
 * Joins a major-minor prefix and a build suffix into two identical version string constants.
 */
namespace C1.Util.Licensing
{
    internal static class VersionConst
    {
        private const string _majorMinor = "5.0";
        private const string _build = ".20203.468";
        internal const string VerString = _majorMinor + _build;
        internal const string VersionStr = _majorMinor + _build;
    }
}
