/// <summary>
/// Holds one version string as a compile-time constant for assembly-internal use.
/// </summary>
internal class VersionInfo
{
	/// <summary>
	/// Const values are baked into callers, so changes need their rebuild.
	/// </summary>
	internal const string Version = "20203.727";
}
