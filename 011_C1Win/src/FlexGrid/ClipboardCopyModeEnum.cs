using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies which parts of the grid are copied to the clipboard.
    /// </summary>
    public enum ClipboardCopyModeEnum
    {
        DataOnly,
        DataAndColumnHeaders,
        DataAndRowHeaders,
        DataAndAllHeaders,
        Disabled
    }
}
