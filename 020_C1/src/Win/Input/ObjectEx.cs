/*
 * Extensions that convert values between types, read a named member from a data item, step numeric
 * values, and detect designer-serializable state. ChangeType routes most conversions through a
 * string. It renders the value with its own type converter and parses that string with the target
 * type's converter, both with the given culture.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using C1.Framework;
using MiscStrings = C1.Win.Input.Localization.Strings.MiscStrings;

namespace C1.Win.Input
{
    static class ObjectEx
    {
        /// <summary>
        /// Try to convert the current object to data type.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="dataType">Target data type.</param>
        /// <param name="cultureInfo">Culture Info.</param>
        internal static object ChangeType(this object value, Type dataType, System.Globalization.CultureInfo cultureInfo)
        {
            // Null has no runtime type to pick a converter from, so it is rejected at once instead
            // of returning null.
            if (value == null)
                throw new NotSupportedException(MiscStrings.ErrTryToConvertNull);

            // An exact type match skips conversion, so a value already of the target type is never
            // turned into a string and parsed back.
            if (value.GetType().Equals(dataType))
                return value;

            var tc = TypeDescriptor.GetConverter(value.GetType());
            if (tc == null)
                throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, MiscStrings.ErrNoTypeConverter, value.GetType()));
            
            // Every later branch works from this string. For example, the double 3.5 with an
            // English culture gives "3.5", which the decimal converter parses as 3.5m.
            var sValue = tc.ConvertToString(null, cultureInfo, value);

            // String, Uri and Guid targets are built straight from the string, with no target
            // converter. A malformed string makes the Uri or Guid constructor throw its own
            // exception.
            if (dataType.Equals(typeof(string)))
                return sValue;

            if (dataType.Equals(typeof(Uri)))
                return new Uri(sValue);

            if (dataType.Equals(typeof(Guid)))
                return new Guid(sValue);

            // Booleans, including the strings "true" and "false", become 1 or 0. The result is
            // boxed as the requested target type.
            if (dataType.Equals(typeof(short)) || dataType.Equals(typeof(int)) || dataType.Equals(typeof(long)))
            {
                if (value.GetType().Equals(typeof(bool)))
                    return Convert.ChangeType((bool)value ? (int)1 : (int)0, dataType, cultureInfo);

                if (value.GetType().Equals(typeof(string)) && bool.TryParse((string)value, out bool bValue))
                    return Convert.ChangeType(bValue ? (int)1 : (int)0, dataType, cultureInfo);
            }

            // Every other target, and integer targets whose source is not a boolean, is parsed by
            // the target type's converter.
            tc = TypeDescriptor.GetConverter(dataType);
            if (tc == null)
                throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, MiscStrings.ErrNoTypeConverter, dataType));

            object nValue = DBNull.Value;
            // Any parse failure surfaces as NotSupportedException naming the value and target
            // type. The original exception is not attached.
            try
            {
                nValue = tc.ConvertFromString(null, cultureInfo, sValue);
            }
            catch
            {
                throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.CurrentCulture, MiscStrings.ErrParsingFormatTypeError, value, dataType, ""));
            }
            return nValue;
        }
        
        /// <summary>
        /// True as soon as one property is not hidden from designer serialization and reports a
        /// value worth serializing. A component whose properties are all at their defaults gives
        /// false.
        /// </summary>
        internal static bool IsSerialized(this object component)
        {
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(component))
            {
                if (descriptor.SerializationVisibility != DesignerSerializationVisibility.Hidden && descriptor.ShouldSerializeValue(component))
                    return true;                  
            }
            return false;
        }

        /// <summary>
        /// Lookup order is DataRow column, then DataRowView column, then a property descriptor of
        /// that name. An empty name, or a name none of them knows, returns the item itself.
        /// </summary>
        internal static object GetValueByMemberName(this object item, string memberName)
        {
            if (!string.IsNullOrEmpty(memberName))
            {
                // A row without that column falls through to the property lookup instead of
                // failing.
                DataRow row = item as DataRow;
                if (row != null && row.Table.Columns.Contains(memberName))
                    return row[memberName];

                DataRowView rowView = item as DataRowView;
                if (rowView != null && rowView.DataView.Table.Columns.Contains(memberName))
                    return rowView[memberName];

                PropertyDescriptor property = TypeDescriptor.GetProperties(item)[memberName];
                if (property != null)
                    return property.GetValue(item);
            }
            return item;
        }

        /// <summary>
        /// Adds the step in the arithmetic of the given type. Both boxed arguments must hold
        /// exactly that type, or the unboxing cast throws InvalidCastException.
        /// </summary>
        internal static object IncrementValue(this object value, Type numericDataType, object increment)
        {
            object result = null;
            // C# adds byte, short and ushort as int, so for those types the boxed result is an
            // int. For example, byte 200 plus byte 100 gives int 300.
            if (numericDataType == typeof(byte))
                result = (byte)value + (byte)increment;
            else if (numericDataType == typeof(decimal))
                result = (decimal)value + (decimal)increment;
            else if (numericDataType == typeof(double))
                result = (double)value + (double)increment;
            else if (numericDataType == typeof(short))
                result = (short)value + (short)increment;
            else if (numericDataType == typeof(int))
                result = (int)value + (int)increment;
            else if (numericDataType == typeof(long))
                result = (long)value + (long)increment;
            else if (numericDataType == typeof(ushort))
                result = (ushort)value + (ushort)increment;
            else if (numericDataType == typeof(uint))
                result = (uint)value + (uint)increment;
            else if (numericDataType == typeof(ulong))
                result = (ulong)value + (ulong)increment;
            else if (numericDataType == typeof(float))
                result = (float)value + (float)increment;

            // Null when the type is none of the listed numeric types, including sbyte.
            return result;
        }

        /// <summary>
        /// Mirrors IncrementValue with subtraction: the same type list, the same exact-unboxing
        /// rule, an int result for byte, short and ushort, and null for any other type.
        /// </summary>
        internal static object DecrementValue(this object value, Type numericDataType, object increment)
        {
            object result = null;
            if (numericDataType == typeof(byte))
                result = (byte)value - (byte)increment;
            else if (numericDataType == typeof(decimal))
                result = (decimal)value - (decimal)increment;
            else if (numericDataType == typeof(double))
                result = (double)value - (double)increment;
            else if (numericDataType == typeof(short))
                result = (short)value - (short)increment;
            else if (numericDataType == typeof(int))
                result = (int)value - (int)increment;
            else if (numericDataType == typeof(long))
                result = (long)value - (long)increment;
            else if (numericDataType == typeof(ushort))
                result = (ushort)value - (ushort)increment;
            else if (numericDataType == typeof(uint))
                result = (uint)value - (uint)increment;
            else if (numericDataType == typeof(ulong))
                result = (ulong)value - (ulong)increment;
            else if (numericDataType == typeof(float))
                result = (float)value - (float)increment;

            return result;
        }
    }
}
