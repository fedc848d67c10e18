/*
 * Version text is built by concatenating constants, so VerString and VersionStr always hold the
 * same value.
 */
namespace C1.Util.Licensing
{
    internal static class VersionConst
    {
        private const string _build = ".20203.468";
        private const string _majorMinor = "5.0";
        internal const string VerString = _majorMinor + _build;
        internal const string VersionStr = _majorMinor + _build;
        internal const string VerAsmName = "4";
    }
}
