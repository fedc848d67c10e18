/*
 * Constant assembly title and description, hidden from the property browser and from IntelliSense.
 */
using System.ComponentModel;

namespace C1.Util.Licensing
{
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    static class AssemblyNames
    {
        public const string Title = "C1.Win.FlexChart.Extended";
        public const string Desc = "Extended features of FlexChart for .NET";
    }
}
