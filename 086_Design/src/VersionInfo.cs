/*
 * Declares a host kind enum and a version string constant.
 */
using System;

internal enum HostType {
	Expression,
	VisualStudio
}
internal class VersionInfo
{
    #region Constants and Fields
    internal const String Version = "20203.727";
    #endregion Constants and Fields
}
