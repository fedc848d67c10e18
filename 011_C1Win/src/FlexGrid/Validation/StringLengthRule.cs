using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The text of a value must have a length between <see cref="MinimumLength"/> and <see cref="MaximumLength"/>.
    /// </summary>
    public class StringLengthRule : ValidationRule
    {
        /// <summary>Gets or sets the smallest length (0 for none).</summary>
        public int MinimumLength { get; set; }

        /// <summary>Gets or sets the largest length (int.MaxValue for none).</summary>
        public int MaximumLength { get; set; } = int.MaxValue;

        public override EditorValidationFailedReason Validate(object value)
        {
            int length = IsEmpty(value) ? 0 : value.ToString().Length;
            return length < MinimumLength || length > MaximumLength ? EditorValidationFailedReason.StringLength : EditorValidationFailedReason.None;
        }
    }
}
