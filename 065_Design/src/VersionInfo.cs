/*
 * Holds a version string constant and a HostType enum naming two design hosts.
 */
using System;

class VersionInfo
{
    internal const string Version = "20203.727";
}
enum HostType { Expression, VisualStudio }
