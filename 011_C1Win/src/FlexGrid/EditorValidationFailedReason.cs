using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies why an editor's value failed validation.
    /// </summary>
    public enum EditorValidationFailedReason
    {
        None,
        Required,
        Range,
        StringLength,
        Compare
    }
}
