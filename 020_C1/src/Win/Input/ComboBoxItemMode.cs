/*
 * Item display modes Default, Html and HtmlPattern, numbered 0 to 2.
 */
namespace C1.Win.Input
{
    public enum ComboBoxItemMode
    {
        Default,
        Html,
        HtmlPattern,
    }
}
