using C1.Win.Design.Client.Enums.FlexGrid;

namespace C1.Win.Design.Client.Editors.FlexGrid
{
    /// <summary>
    /// Client editor of the EditFlags flags: a drop-down list with a check box for each flag.
    /// </summary>
    internal class EditFlagsEditor : FlagsEditor<EditFlags>
    {
    }
}
