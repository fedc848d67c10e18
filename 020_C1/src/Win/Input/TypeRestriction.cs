/*
 * Restricts accepted types to any, numbers or date/time; AnyType is the default.
 */
namespace C1.Win.Input
{
    public enum TypeRestriction
    {
        AnyType,
        Numbers,
        DateTime,
    }
}
