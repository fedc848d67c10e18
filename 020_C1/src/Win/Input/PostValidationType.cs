/*
 * Post-validation by listed values and intervals (the default) or by event.
 */
namespace C1.Win.Input
{
    public enum PostValidationType
    {
        ValuesAndIntervals,
        PostValidatingEvent,
    }
}
