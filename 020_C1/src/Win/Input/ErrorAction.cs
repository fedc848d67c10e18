/*
 * Error actions numbered 0 to 3, with None as the default.
 */
#nullable disable
namespace C1.Win.Input
{
    public enum ErrorAction
    {
        None,
        SetValueOnError,
        ResetValue,
        ThrowException,
    }
}
