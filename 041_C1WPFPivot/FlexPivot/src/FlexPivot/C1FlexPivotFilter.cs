using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace C1.FlexPivot
{
    /// <summary>
    /// The filter of a field: a list of the values to show, and up to two conditions joined by AND or OR.
    /// A change updates the engine.
    /// </summary>
    public class C1FlexPivotFilter
    {
        object[] _showValues;

        internal C1FlexPivotFilter(C1FlexPivotField field)
        {
            Field = field;
            Condition1 = new FilterCondition();
            Condition2 = new FilterCondition();
        }

        /// <summary>Gets the field this filter belongs to.</summary>
        public C1FlexPivotField Field { get; private set; }

        /// <summary>Gets the first condition.</summary>
        public FilterCondition Condition1 { get; private set; }

        /// <summary>Gets the second condition.</summary>
        public FilterCondition Condition2 { get; private set; }

        /// <summary>Gets or sets whether both conditions must hold (true) or either (false).</summary>
        public bool AndConditions { get; set; }

        /// <summary>
        /// Gets or sets the values to show; null shows all values.
        /// </summary>
        public object[] ShowValues
        {
            get { return _showValues; }
            set
            {
                _showValues = value;
                Field.OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the values the value list offers; null offers all the field's values.
        /// </summary>
        public IList Values { get; set; }

        /// <summary>Gets whether a condition is set.</summary>
        public bool IsCustomFilterActive
        {
            get { return Condition1.IsActive || Condition2.IsActive; }
        }

        /// <summary>Gets whether the filter hides any value.</summary>
        public bool IsActive
        {
            get { return _showValues != null || IsCustomFilterActive; }
        }

        /// <summary>
        /// Whether <paramref name="value"/> passes the value list and the conditions.
        /// </summary>
        public bool Apply(object value)
        {
            if (_showValues != null && !_showValues.Contains(value))
                return false;
            if (!Condition2.IsActive)
                return Condition1.Apply(value);
            if (!Condition1.IsActive)
                return Condition2.Apply(value);
            return AndConditions
                ? Condition1.Apply(value) && Condition2.Apply(value)
                : Condition1.Apply(value) || Condition2.Apply(value);
        }

        /// <summary>
        /// Drops the value list and the conditions.
        /// </summary>
        public void Clear()
        {
            Condition1 = new FilterCondition();
            Condition2 = new FilterCondition();
            AndConditions = false;
            ShowValues = null;
        }

        /// <summary>
        /// A copy of this filter, of the same field, that does not update the engine until copied back.
        /// </summary>
        public C1FlexPivotFilter Clone()
        {
            var f = new C1FlexPivotFilter(Field);
            f.CopyState(this);
            return f;
        }

        /// <summary>
        /// Takes the state of <paramref name="filter"/>, then updates the engine.
        /// </summary>
        public void Copy(C1FlexPivotFilter filter)
        {
            CopyState(filter);
            Field.OnChanged();
        }

        void CopyState(C1FlexPivotFilter filter)
        {
            Condition1 = new FilterCondition { Operator = filter.Condition1.Operator, Parameter = filter.Condition1.Parameter };
            Condition2 = new FilterCondition { Operator = filter.Condition2.Operator, Parameter = filter.Condition2.Parameter };
            AndConditions = filter.AndConditions;
            _showValues = filter._showValues;
            Values = filter.Values;
        }

        /// <summary>
        /// The values of the list, each formatted with the field's format, and whether it is shown.
        /// </summary>
        public Dictionary<string, bool> GetListBoxValues()
        {
            var result = new Dictionary<string, bool>();
            foreach (object value in Values ?? Field.Values)
            {
                string key = Field.FormatValue(value);
                if (!result.ContainsKey(key))
                    result[key] = _showValues == null || _showValues.Contains(value);
            }
            return result;
        }
    }
}
