/*
 * Holds the product title and description strings as constants, with the class hidden from the
 * designer property grid and from editor completion.
 */
using System.ComponentModel;

#pragma warning disable IDE0079
#pragma warning disable 1591
#pragma warning restore IDE0079

namespace C1.Util.Licensing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    internal static class AssemblyNames
    {
        public const string Title = "C1.Win.FlexGrid";
        public const string Desc = "FlexGrid for .NET";
    }
}
