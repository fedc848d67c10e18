/*
 * Internal version text: VerString and VersionStr are identical, and each equals _majorMinor
 * followed by _build.
 */
#nullable disable
namespace C1.Util.Licensing
{
    internal static class VersionConst
    {
        private const string _build = ".20203.468";
        private const string _majorMinor = "5.0";
        internal const string VerString = "5.0.20203.468";
        internal const string VersionStr = "5.0.20203.468";
    }
}
