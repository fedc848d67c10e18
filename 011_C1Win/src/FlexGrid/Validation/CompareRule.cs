using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A value must equal the value of another column (<see cref="OtherProperty"/>) in the row being edited.
    /// </summary>
    public class CompareRule : ValidationRule
    {
        /// <summary>Gets or sets the name of the other column.</summary>
        public string OtherProperty { get; set; }

        public override EditorValidationFailedReason Validate(object value)
        {
            GridModel grid = Column != null ? Column.Grid : null;
            if (grid == null || string.IsNullOrEmpty(OtherProperty))
                return EditorValidationFailedReason.None;
            int col = grid._cols.IndexOf(OtherProperty);
            int row = grid.View.Row;
            if (col < 0 || row < 0)
                return EditorValidationFailedReason.None;
            object other = grid.GetData(row, col);
            return Util.Types.Compare(value, other) == 0 ? EditorValidationFailedReason.None : EditorValidationFailedReason.Compare;
        }
    }
}
