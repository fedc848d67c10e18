using System;
using System.Globalization;

namespace C1.Chart
{
    /// <summary>
    /// Conversions of data source values.
    /// </summary>
    public static class DataUtils
    {
        /// <summary>
        /// Converts a data value to double; null, DBNull and values that are not numbers give NaN.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The value as double.</returns>
        public static double ToDouble(object value)
        {
            if (value == null || value is DBNull)
            {
                return double.NaN;
            }
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return double.NaN;
            }
            catch (InvalidCastException)
            {
                return double.NaN;
            }
        }
    }
}
