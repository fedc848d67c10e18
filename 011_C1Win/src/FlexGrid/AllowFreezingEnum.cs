using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies what the user may freeze.
    /// </summary>
    public enum AllowFreezingEnum
    {
        None,
        Columns,
        Rows,
        Both
    }
}
