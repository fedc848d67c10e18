using System;
using System.Collections;
using System.Globalization;

namespace C1.FlexPivot
{
    /// <summary>
    /// One condition of a <see cref="C1FlexPivotFilter"/>: an operator and the parameter a value is compared with.
    /// </summary>
    public class FilterCondition
    {
        /// <summary>Gets or sets the comparison.</summary>
        public ConditionOperator Operator { get; set; }

        /// <summary>Gets or sets the value compared with.</summary>
        public object Parameter { get; set; }

        /// <summary>
        /// True when the condition is set (its operator is not None).
        /// </summary>
        public bool IsActive
        {
            get { return Operator != ConditionOperator.None; }
        }

        /// <summary>
        /// Whether <paramref name="value"/> passes. The text operators compare the value's text ignoring case; the others
        /// compare the value with the parameter converted to the value's type.
        /// </summary>
        public bool Apply(object value)
        {
            switch (Operator)
            {
                case ConditionOperator.None:
                    return true;
                case ConditionOperator.BeginsWith:
                case ConditionOperator.EndsWith:
                case ConditionOperator.Contains:
                case ConditionOperator.DoesNotContain:
                    string text = Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
                    string p = Convert.ToString(Parameter, CultureInfo.CurrentCulture) ?? string.Empty;
                    switch (Operator)
                    {
                        case ConditionOperator.BeginsWith: return text.StartsWith(p, StringComparison.CurrentCultureIgnoreCase);
                        case ConditionOperator.EndsWith: return text.EndsWith(p, StringComparison.CurrentCultureIgnoreCase);
                        case ConditionOperator.Contains: return text.IndexOf(p, StringComparison.CurrentCultureIgnoreCase) >= 0;
                        default: return text.IndexOf(p, StringComparison.CurrentCultureIgnoreCase) < 0;
                    }
            }
            if (value == null || Parameter == null)
            {
                // Only equality can hold with a missing value.
                bool equal = value == null && Parameter == null;
                return Operator == ConditionOperator.Equal ? equal : Operator == ConditionOperator.NotEqual && !equal;
            }
            int cmp;
            try
            {
                cmp = Comparer.Default.Compare(value, Convert.ChangeType(Parameter, value.GetType(), CultureInfo.CurrentCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                // A parameter that is not a value of the field's type matches no value, or every value for NotEqual.
                return Operator == ConditionOperator.NotEqual;
            }
            switch (Operator)
            {
                case ConditionOperator.Equal: return cmp == 0;
                case ConditionOperator.NotEqual: return cmp != 0;
                case ConditionOperator.Greater: return cmp > 0;
                case ConditionOperator.GreaterOrEqual: return cmp >= 0;
                case ConditionOperator.Less: return cmp < 0;
                default: return cmp <= 0;
            }
        }
    }
}
