using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies what the user may resize.
    /// </summary>
    public enum AllowResizingEnum
    {
        None,
        Columns,
        Rows,
        Both
    }
}
