using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A rule the value of a column's editor must keep (see <see cref="Column.EditorValidation"/>).
    /// </summary>
    public abstract class ValidationRule
    {
        /// <summary>
        /// Gets or sets the message shown when the rule fails; {0} is the column's caption.
        /// When empty, the grid's default message is shown.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The column whose editor the rule checks.
        /// </summary>
        internal Column Column { get; set; }

        /// <summary>
        /// Checks a value.
        /// </summary>
        /// <returns><see cref="EditorValidationFailedReason.None"/> when the value keeps the rule.</returns>
        public abstract EditorValidationFailedReason Validate(object value);

        internal static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0);
        }
    }
}
