using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A value must be given.
    /// </summary>
    public class RequiredRule : ValidationRule
    {
        public override EditorValidationFailedReason Validate(object value)
        {
            return IsEmpty(value) ? EditorValidationFailedReason.Required : EditorValidationFailedReason.None;
        }
    }
}
