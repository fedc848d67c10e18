/*
 * Holds the library title and description strings, hidden from property grids and IntelliSense.
 */
using System.ComponentModel;

namespace C1.Util.Licensing
{
    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    internal static class AssemblyNames
    {
        public const string Title = "C1.Win";
        public const string Desc = "Basic Library for .NET";
    }
}
