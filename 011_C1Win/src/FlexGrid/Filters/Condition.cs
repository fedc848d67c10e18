using System;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A condition of a <see cref="ConditionFilter"/>: an operator and the value it compares with.
    /// </summary>
    public class Condition
    {
        /// <summary>Gets or sets the operator (None makes the condition inactive).</summary>
        public ConditionOperator Operator { get; set; }

        /// <summary>Gets or sets the value compared with.</summary>
        public object Parameter { get; set; }

        /// <summary>Gets whether the condition tests anything.</summary>
        public bool IsActive
        {
            get { return Operator != ConditionOperator.None; }
        }

        /// <summary>Makes the condition inactive.</summary>
        public void Clear()
        {
            Operator = ConditionOperator.None;
            Parameter = null;
        }

        /// <summary>
        /// Gets whether a value meets the condition; texts compare without case, other values by their order.
        /// </summary>
        public bool Apply(object value)
        {
            if (!IsActive)
                return true;
            string text = value != null ? value.ToString() : string.Empty;
            string p = Parameter != null ? Parameter.ToString() : string.Empty;
            switch (Operator)
            {
                case ConditionOperator.BeginsWith: return text.StartsWith(p, StringComparison.CurrentCultureIgnoreCase);
                case ConditionOperator.EndsWith: return text.EndsWith(p, StringComparison.CurrentCultureIgnoreCase);
                case ConditionOperator.Contains: return text.IndexOf(p, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case ConditionOperator.DoesNotContain: return text.IndexOf(p, StringComparison.CurrentCultureIgnoreCase) < 0;
            }
            int cmp = value is string || Parameter is string
                ? string.Compare(text, p, StringComparison.CurrentCultureIgnoreCase)
                : Util.Types.Compare(value, Parameter);
            switch (Operator)
            {
                case ConditionOperator.Equals: return cmp == 0;
                case ConditionOperator.NotEquals: return cmp != 0;
                case ConditionOperator.GreaterThan: return cmp > 0;
                case ConditionOperator.GreaterThanOrEqualTo: return cmp >= 0;
                case ConditionOperator.LessThan: return cmp < 0;
                case ConditionOperator.LessThanOrEqualTo: return cmp <= 0;
            }
            return true;
        }
    }
}
