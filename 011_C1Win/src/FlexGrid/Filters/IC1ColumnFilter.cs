using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A filter of a column's values.
    /// </summary>
    public interface IC1ColumnFilter
    {
        /// <summary>Gets whether the filter hides anything.</summary>
        bool IsActive { get; }

        /// <summary>Makes the filter show everything.</summary>
        void Reset();

        /// <summary>Gets whether a value passes the filter.</summary>
        bool Apply(object value);
    }
}
