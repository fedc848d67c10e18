using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A value must lie between <see cref="Minimum"/> and <see cref="Maximum"/>; empty values pass.
    /// </summary>
    public class RangeRule : ValidationRule
    {
        /// <summary>Gets or sets the smallest value (null for none).</summary>
        public object Minimum { get; set; }

        /// <summary>Gets or sets the largest value (null for none).</summary>
        public object Maximum { get; set; }

        public override EditorValidationFailedReason Validate(object value)
        {
            if (IsEmpty(value))
                return EditorValidationFailedReason.None;
            if ((Minimum != null && Util.Types.Compare(value, Minimum) < 0) || (Maximum != null && Util.Types.Compare(value, Maximum) > 0))
                return EditorValidationFailedReason.Range;
            return EditorValidationFailedReason.None;
        }
    }
}
