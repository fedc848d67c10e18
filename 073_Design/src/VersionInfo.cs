/*
 * Holds the version string as a compile-time constant.
 */
using System;

internal class VersionInfo
{
	internal const string Version = "20203.727";
}
