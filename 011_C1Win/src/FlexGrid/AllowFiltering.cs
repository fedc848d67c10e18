using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies which filter a column gets.
    /// </summary>
    public enum AllowFiltering
    {
        Default,
        None,
        ByValue,
        ByCondition,
        Custom
    }
}
