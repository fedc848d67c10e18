using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how PrintGrid lays out pages.
    /// </summary>
    [Flags]
    public enum PrintGridFlags
    {
        None = 0,
        ActualSize = 1,
        FitToPageWidth = 2,
        FitToPage = 4,
        ShowPreviewDialog = 8,
        ShowPageSetupDialog = 16,
        ShowPrintDialog = 32
    }
}
