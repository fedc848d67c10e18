/*
 * Pre-validation by exact list (the default), event, wildcards or regex pattern.
 */
namespace C1.Win.Input
{
    public enum PreValidationType
    {
        ExactList,
        PreValidatingEvent,
        Wildcards,
        RegexPattern,
    }
}
