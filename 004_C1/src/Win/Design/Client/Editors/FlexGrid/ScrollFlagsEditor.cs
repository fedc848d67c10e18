using C1.Win.Design.Client.Enums.FlexGrid;

namespace C1.Win.Design.Client.Editors.FlexGrid
{
    /// <summary>
    /// Client editor of the ScrollFlags flags: a drop-down list with a check box for each flag.
    /// </summary>
    internal class ScrollFlagsEditor : FlagsEditor<ScrollFlags>
    {
    }
}
