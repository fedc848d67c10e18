using C1.Win.Design.Client.Enums.InputPanel;

namespace C1.Win.Design.Client.Editors.InputPanel
{
    /// <summary>
    /// Client editor of the InputNavigatorItems flags: a drop-down list with a check box for each flag.
    /// </summary>
    internal class InputNavigatorItemsEditor : FlagsEditor<InputNavigatorItems>
    {
    }
}
