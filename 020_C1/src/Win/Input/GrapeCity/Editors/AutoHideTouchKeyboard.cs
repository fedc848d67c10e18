/*
 * Touch keyboard behaviour options; None is zero and the default.
 */
namespace C1.Win.Input.GrapeCity.Editors
{
    enum AutoHideTouchKeyboard
    {
        None,
        AutoHide,
        HideAndReshow,
    }
}
