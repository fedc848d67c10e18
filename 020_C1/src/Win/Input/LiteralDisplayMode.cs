/*
 * Four literal display modes numbered 0 to 3; ShowAlways is the default.
 */
#nullable disable
namespace C1.Win.Input
{
    public enum LiteralDisplayMode
    {
        ShowAlways,
        FreeFormatEntry,
        WhenNextStarted,
        WhenPrevFilled,
    }
}
