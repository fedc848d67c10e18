/*
 * Thin wrappers that read and shift dates through a supplied System.Globalization.Calendar, so
 * day, month and year follow that calendar rather than the Gregorian one DateTime uses internally.
 * Month names come from the given culture, except that Hijri and Um Al-Qura calendars get English
 * transliterated names when the UI language is English. TranslateNumbersToNative swaps ASCII
 * digits for the current UI culture's native digits.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using C1.Framework;

namespace C1.Win.Input.Utils
{
    // helper class for Calendar controls and calendar mask

    internal static class DateTimeCultureHelper
    {
        #region Calendar Properties

        // returns first day of month for date
        public static DateTime GetFirstDayOfMonth(DateTime date, Calendar calendar)
        {
            // Steps back by the day of month minus one, as the calendar counts days; for example,
            // day 15 gives AddDays(-14). Plain day arithmetic is calendar-neutral, so the result
            // is day 1 of the same month in that calendar.
            return date.AddDays(-GetDay(date, calendar) + 1);
        }

        public static int GetMonth(DateTime date, Calendar calendar)
        {
            return calendar.GetMonth(date);
        }

        public static int GetYear(DateTime date, Calendar calendar)
        {
            return calendar.GetYear(date);
        }

        public static int GetDay(DateTime date, Calendar calendar)
        {
            return calendar.GetDayOfMonth(date);
        }

        /// <summary>
        /// Indexed by calendar month minus one; the empty thirteenth slot is never read because the
        /// lookup below only accepts months 1 to 12.
        /// </summary>
        static string[] s_islamicMonths = new string[] 
        {
            "Muharram",     // 1
            "Safar",        // 2
            "Rabi I",       // 3
            "Rabi II",      // 4
            "Jumada I",     // 5
            "Jumada II",    // 6
            "Rajab",        // 7
            "Shaban",       // 8
            "Ramadan",      // 9  
            "Shawwal",      // 10 
            "Zulkadah",     // 11
            "Zulhijjah",    // 12
            ""              // 13
        };

        public static string GetMonthName(DateTime date, Calendar calendar, CultureInfo culture)
        {
            return GetMonthName(GetMonth(date, calendar), calendar, culture);
        }

        public static string GetMonthName(int value, Calendar calendar, CultureInfo culture)
        {
            string calName = calendar.GetType().Name;

            // Matched by runtime type name, so a class derived from either calendar gets the
            // culture's own month names instead.
            if (calName == "UmAlQuraCalendar" || calName == "HijriCalendar")
            {
                // The language test reads the current UI culture, not the culture argument.
                if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en" && value >= 1 && value <= 12)
                { 
                    return s_islamicMonths[value - 1];
                }
            }
            // Fallback for other calendars, other UI languages, and months outside 1 to 12.
            return culture.DateTimeFormat.GetMonthName(value);
        }
        #endregion
        #region Comparison

        public static bool CompareDayMonthYear(DateTime t1, DateTime t2, Calendar calendar)
        {
            // Each part is taken through the calendar, so two dates match only when they share
            // day, month and year in that calendar.
            return GetDay(t1, calendar) == GetDay(t2, calendar) &&
                GetMonth(t1, calendar) == GetMonth(t2, calendar) &&
                GetYear(t1, calendar) == GetYear(t2, calendar);
        }
        public static bool CompareDayMonth(DateTime t1, DateTime t2, Calendar calendar)
        {
            return GetDay(t1, calendar) == GetDay(t2, calendar) &&
                GetMonth(t1, calendar) == GetMonth(t2, calendar);
        }

        public static bool CompareDay(DateTime t1, DateTime t2, Calendar calendar)
        {
            return GetDay(t1, calendar) == GetDay(t2, calendar);
        }

        public static DateTime AddDays(DateTime date, int value, Calendar calendar)
        {
            return calendar.AddDays(date, value);
        }

        public static DateTime AddMonths(DateTime date, int value, Calendar calendar)
        {
            return calendar.AddMonths(date, value);
        }

        public static DateTime AddYears(DateTime date, int value, Calendar calendar)
        {
            return calendar.AddYears(date, value);
        }

        #endregion
        /// <summary>
        /// Replaces each ASCII digit 0 to 9 with the entry at the same index in NativeDigits; for a
        /// culture whose native digits are ASCII, the string comes back unchanged.
        /// </summary>
        public static string TranslateNumbersToNative(string value)
        {
            string[] nativeDigits = CultureInfo.CurrentUICulture.NumberFormat.NativeDigits;
            for (int i = 0; i <= 9; i++)
            {
                value = value.Replace(i.ToString(), nativeDigits[i]);
            }
            return value;
        }
    }
}
