using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies how the user may sort columns.
    /// </summary>
    public enum AllowSortingEnum
    {
        None,
        SingleColumn,
        MultiColumn
    }
}
