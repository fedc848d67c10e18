/*
 * Both equals 3, the numeric OR of Left and Right, although the enum has no Flags attribute.
 */
namespace C1.Win.Input
{
    public enum ExitOnLeftRightKey
    {
        None,
        Left,
        Right,
        Both,
    }
}
