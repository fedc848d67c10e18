using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// The default filter of a column: a value filter and a condition filter; a value passes when it passes both.
    /// </summary>
    public class ColumnFilter : IC1ColumnFilter
    {
        /// <summary>Initializes a new instance of the <see cref="ColumnFilter"/> class.</summary>
        public ColumnFilter()
        {
            ValueFilter = new ValueFilter();
            ConditionFilter = new ConditionFilter();
        }

        /// <summary>Gets or sets the value filter.</summary>
        public ValueFilter ValueFilter { get; set; }

        /// <summary>Gets or sets the condition filter.</summary>
        public ConditionFilter ConditionFilter { get; set; }

        public bool IsActive
        {
            get { return ValueFilter.IsActive || ConditionFilter.IsActive; }
        }

        public void Reset()
        {
            ValueFilter.Reset();
            ConditionFilter.Reset();
        }

        public bool Apply(object value)
        {
            return ValueFilter.Apply(value) && ConditionFilter.Apply(value);
        }
    }
}
