using System.Collections.Generic;

namespace C1.FlexPivot
{
    /// <summary>
    /// The key of a row or column of the pivot table: the values of the outer fields it stands for (fewer than
    /// the fields for a subtotal, none for the grand total), and for a column its value field.
    /// </summary>
    public class C1FlexPivotKey
    {
        internal C1FlexPivotKey(object[] values, IList<C1FlexPivotField> fields, C1FlexPivotField valueField)
        {
            Values = values;
            Fields = fields;
            ValueField = valueField;
        }

        /// <summary>Gets the values of the key, one per field from the outermost.</summary>
        public object[] Values { get; private set; }

        /// <summary>Gets the row or column fields of the key.</summary>
        public IList<C1FlexPivotField> Fields { get; private set; }

        /// <summary>Gets the value field of a column key; null for a row key.</summary>
        public C1FlexPivotField ValueField { get; private set; }

        /// <summary>The value at <paramref name="index"/> formatted with its field's format.</summary>
        public string GetFormattedValue(int index)
        {
            return Fields[index].FormatValue(Values[index]);
        }

        internal bool Matches(C1FlexPivotKey itemKey)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                if (!Equals(Values[i], itemKey.Values[i]))
                    return false;
            }
            return true;
        }
    }
}
