using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A filter of up to two conditions, joined by And or Or.
    /// </summary>
    public class ConditionFilter : IC1ColumnFilter
    {
        /// <summary>Initializes a new instance of the <see cref="ConditionFilter"/> class.</summary>
        public ConditionFilter()
        {
            Condition1 = new Condition();
            Condition2 = new Condition();
            AndConditions = true;
        }

        /// <summary>Gets the first condition.</summary>
        public Condition Condition1 { get; private set; }

        /// <summary>Gets the second condition.</summary>
        public Condition Condition2 { get; private set; }

        /// <summary>Gets or sets whether a value must meet both conditions (or either).</summary>
        public bool AndConditions { get; set; }

        public bool IsActive
        {
            get { return Condition1.IsActive || Condition2.IsActive; }
        }

        public void Reset()
        {
            Condition1.Clear();
            Condition2.Clear();
            AndConditions = true;
        }

        public bool Apply(object value)
        {
            if (!Condition1.IsActive) return Condition2.Apply(value);
            if (!Condition2.IsActive) return Condition1.Apply(value);
            return AndConditions
                ? Condition1.Apply(value) && Condition2.Apply(value)
                : Condition1.Apply(value) || Condition2.Apply(value);
        }
    }
}
