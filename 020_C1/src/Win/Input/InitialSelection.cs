/*
 * Initial selection on entry: select all (the default), caret at start or caret at end.
 */
namespace C1.Win.Input
{
    public enum InitialSelection
    {
        SelectAll,
        CaretAtStart,
        CaretAtEnd,
    }
}
