using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies what SaveGrid and SaveExcel write out.
    /// </summary>
    [Flags]
    public enum FileFlags
    {
        None = 0,
        IncludeFixedCells = 1,
        VisibleOnly = 2,
        SelectedRowsOnly = 4,
        ExcludeEmptyRows = 8,
        AsDisplayed = 16,
        SaveMergedRanges = 32,
        NoFreezing = 64,
        Outline = 128
    }
}
