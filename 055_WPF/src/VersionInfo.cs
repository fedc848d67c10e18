/*
 * Exposes a version string as an internal const, compiled into its callers.
 */
using System;

internal class VersionInfo
{
	internal const string Version = "20203.727";
}
