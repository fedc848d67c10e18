/*
 * Default behaviour, or firing the value-changed notice on any change.
 */
namespace C1.Win.Input
{
    public enum ValueChangedBehavior
    {
        Default,
        FireOnAnyChange,
    }
}
