using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the built-in editor of a cell.
    /// </summary>
    public enum EditorTypeEnum
    {
        Default,
        None,
        Text,
        DropDown,
        PopUp,
        PopEdit,
        Checkbox,
        DatePicker,
        DatePickerNullable,
        Number,
        ToggleText
    }
}
