using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the state of a cell check box.
    /// </summary>
    public enum CheckEnum
    {
        None,
        Checked,
        Unchecked,
        Grayed,
        TSChecked,
        TSUnchecked,
        TSGrayed
    }
}
