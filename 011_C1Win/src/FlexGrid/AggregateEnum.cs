using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// Specifies the aggregate function computed by Aggregate and Subtotal.
    /// </summary>
    public enum AggregateEnum
    {
        None,
        Clear,
        Sum,
        Percent,
        Count,
        CountDistinct,
        Average,
        Max,
        Min
    }
}
