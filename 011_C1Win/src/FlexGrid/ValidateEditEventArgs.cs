using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Provides data for the ValidateEdit event.
    /// </summary>
    public class ValidateEditEventArgs : RowColEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateEditEventArgs"/> class.
        /// </summary>
        public ValidateEditEventArgs(int row, int col, CheckEnum checkbox) : base(row, col)
        {
            Checkbox = checkbox;
        }
        /// <summary>Gets the new state of the check box being edited.</summary>
        public CheckEnum Checkbox { get; }
        /// <summary>Gets or sets why the editor's value failed validation.</summary>
        public EditorValidationFailedReason FailedReason { get; set; }
    }

    /// <summary>
    /// Represents the method that handles events of <see cref="ValidateEditEventArgs"/>.
    /// </summary>
    public delegate void ValidateEditEventHandler(object sender, ValidateEditEventArgs e);
}
