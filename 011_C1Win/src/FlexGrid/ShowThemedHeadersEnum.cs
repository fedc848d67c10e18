using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies which headers are drawn with the system theme.
    /// </summary>
    public enum ShowThemedHeadersEnum
    {
        None,
        Columns,
        Rows,
        Both,
        Auto,
        SelectedOnly
    }
}
