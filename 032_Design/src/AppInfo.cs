/*
 * Shared constant names and display strings, plus a two-value host enum.
 */
using System.Reflection;

internal static class AppStatic
{
    // names
    internal const string AssemblyName = "C1.WPF.Data";
    /// <summary>
    /// Derived from AssemblyName, so changing one changes both.
    /// </summary>
    internal const string DesignAssemblyName = AssemblyName + ".DesignTools";

    // strings
    internal const string About = "About";
    internal const string AboutText = "About C1DataSource...";
}
internal enum HostType
{
    Expression, VisualStudio
}
