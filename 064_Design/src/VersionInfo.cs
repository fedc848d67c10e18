using System;

/// <summary>
///     <para>Version information.</para>
/// </summary>
internal class VersionInfo
{
	/// <summary>
	///     <para>The version of product.</para>
	/// </summary>
	internal const string Version = "20203.727";
}
