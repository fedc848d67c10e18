/*
 * Auto-suggest matching modes: Default is zero, followed by StartsWith and Contains.
 */
namespace C1.Win.Input
{
    public enum AutoSuggestMode
    {
        Default,
        StartsWith,
        Contains,
    }
}
