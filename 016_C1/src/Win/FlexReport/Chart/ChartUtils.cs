/*
 * Converts between double arrays and delimiter-separated text using the invariant culture, so the
 * text does not depend on the machine's locale.
 */
using System.Globalization;
using System.Text;

namespace C1.Win.FlexReport.Chart
{
    static class ChartUtils
    {
        // returns a delimited string from a double[] array
        public static string DoubleArrayToString(double[] dArray, char delim, string fmt)
        {
            if (dArray == null || dArray.Length == 0)
                return string.Empty;

            StringBuilder cs = new StringBuilder();
            int count = dArray.Length;

            // The first value is written before the loop so delimiters fall only between values,
            // e.g. {1.5, 2} with ',' and a null fmt gives "1.5,2".
            cs.Append(dArray[0].ToString(fmt, CultureInfo.InvariantCulture));
            for (int i = 1; i < count; i++)
            {
                cs.Append(delim);
                cs.Append(dArray[i].ToString(fmt, CultureInfo.InvariantCulture));
            }
            return cs.ToString();
        }

        // parses a delimited string to a double[] array
        public static double[] StringToDoubleArray(string dataString, char delim)
        {
            // Null or empty text gives null, not an empty array.
            if (string.IsNullOrEmpty(dataString))
                return null;

            double[] dArray = null;
            // Empty entries are dropped, so "1,,2" yields two values.
            string[] sArray = dataString.Split(new char[] { delim }, System.StringSplitOptions.RemoveEmptyEntries);

            int count = sArray.Length;
            dArray = new double[count];
            for (int i = 0; i < count; i++)
            {
                // A failed parse leaves that element 0, since TryParse writes 0 on failure.
                double.TryParse(sArray[i], NumberStyles.Float, CultureInfo.InvariantCulture, out dArray[i]);
            }
            return dArray;
        }
    }
}
