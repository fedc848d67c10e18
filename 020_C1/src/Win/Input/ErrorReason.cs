/*
 * Error reason codes: None is zero, and the rest name edit mask, validation, parsing and data
 * source failures.
 */
namespace C1.Win.Input
{
    public enum ErrorReason
    {
        None,
        EditMaskError,
        PreValidationError,
        ParsingError,
        PostValidationError,
        DataSourceError,
    }
}
