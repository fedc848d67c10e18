using System;
using System.Globalization;

namespace GrapeCity.Data.DataSource.Common.Abstraction
{
    /// <summary>
    /// The conversion between two value types the expression compiler may apply, or null where
    /// there is none (a date and a number, for example).
    /// </summary>
    public static class DataTypeConverterMatrix
    {
        public static Func<object, object> GetConverter(Type fromType, Type toType)
        {
            if (fromType == toType || toType == typeof(object))
            {
                return o => o;
            }
            if (toType == typeof(string))
            {
                return o => Convert.ToString(o, CultureInfo.InvariantCulture);
            }
            bool fromDate = fromType == typeof(DateTime);
            bool toDate = toType == typeof(DateTime);
            if (fromType == typeof(object)
                || (IsConvertible(fromType) && IsConvertible(toType) && (fromDate == toDate || fromType == typeof(string))))
            {
                return o => Convert.ChangeType(o, toType, CultureInfo.InvariantCulture);
            }
            return null;
        }

        private static bool IsConvertible(Type type)
        {
            return typeof(IConvertible).IsAssignableFrom(type) && type != typeof(DBNull);
        }
    }
}
