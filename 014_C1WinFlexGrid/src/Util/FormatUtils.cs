using System;
using System.Globalization;

namespace C1.Win.FlexGrid.Util
{
	/// <summary>
	/// Format helpers of the grid's Excel export.
	/// </summary>
	internal static class FormatUtils
	{
		/// <summary>
		/// Converts a .NET format string (standard or custom) of a cell to an Excel number format.
		/// </summary>
		/// <param name="format">The cell's .NET format.</param>
		/// <param name="dataType">The type of the cell's values.</param>
		/// <returns>The Excel format; empty for the General format.</returns>
		internal static string FormatDotNetToXL(string format, Type dataType)
		{
			if (string.IsNullOrEmpty(format))
			{
				return string.Empty;
			}
			dataType = dataType == null ? null : Nullable.GetUnderlyingType(dataType) ?? dataType;
			bool
				isDate = dataType == typeof(DateTime) || dataType == typeof(DateTimeOffset);
			CultureInfo
				ci = CultureInfo.CurrentCulture;

			// standard formats: a letter and an optional precision, e.g. "N2"
			int
				digits = -1;
			if (char.IsLetter(format[0]) && (format.Length == 1 || int.TryParse(format.Substring(1), out digits)))
			{
				if (isDate)
				{
					format = ci.DateTimeFormat.GetAllDateTimePatterns(format[0])[0];
				}
				else
				{
					NumberFormatInfo
						nfi = ci.NumberFormat;
					switch (char.ToUpperInvariant(format[0]))
					{
						case 'C':
							return "\"" + nfi.CurrencySymbol + "\"#,##0" + Decimals(digits < 0 ? nfi.CurrencyDecimalDigits : digits);
						case 'N':
							return "#,##0" + Decimals(digits < 0 ? nfi.NumberDecimalDigits : digits);
						case 'F':
							return "0" + Decimals(digits < 0 ? nfi.NumberDecimalDigits : digits);
						case 'P':
							return "0" + Decimals(digits < 0 ? nfi.PercentDecimalDigits : digits) + "%";
						case 'D':
							return new string('0', Math.Max(1, digits));
						case 'E':
							return "0" + Decimals(digits < 0 ? 6 : digits) + "E+000";
						default:
							return string.Empty;
					}
				}
			}

			// custom formats: the same syntax, but for the AM/PM designator, fractions of seconds and quoted text
			if (isDate)
			{
				format = format.Replace("tt", "AM/PM").Replace('f', '0').Replace('\'', '"');
			}
			return format;
		}

		private static string Decimals(int digits)
		{
			return digits > 0 ? "." + new string('0', digits) : string.Empty;
		}
	}
}
