using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies what the user may drag.
    /// </summary>
    public enum AllowDraggingEnum
    {
        None,
        Columns,
        Rows,
        Both
    }
}
