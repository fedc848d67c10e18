/*
 * Converts a local DateTime for a chosen GMT offset and shifts that offset by the local time
 * zone's daylight delta when asked. FromLocalTime uses AdjustOffsetForDaylightTime to get the
 * offset it adds to the universal time.
 */
using C1.Win.Input.Utils;
using System;
using System.Globalization;
using System.Linq;

namespace C1.Win.Input
{
    static class DateTimeEx
    {
        internal static object FromLocalTime(this DateTime value, bool currentTimeZone, TimeSpan gmtOffset, DaylightTimeAdjustment daylightTimeAdjustment, Calendar calendar)
        {
            // With currentTimeZone set, or for ticks below the fixed threshold, the input comes
            // back unchanged and boxed. Otherwise the value is moved to UTC and the adjusted
            // offset is added.
            if (!currentTimeZone && value.Ticks >= 1728000000000L)
                return value.ToUniversalTime().Add(AdjustOffsetForDaylightTime(value, gmtOffset, daylightTimeAdjustment, calendar));

            return value;
        }

        internal static TimeSpan AdjustOffsetForDaylightTime(DateTime value, TimeSpan gmtOffset, DaylightTimeAdjustment daylightTimeAdjustment, Calendar calendar)
        {
            if (daylightTimeAdjustment != DaylightTimeAdjustment.NoAdjustments)
            {
                var year = DateTimeCultureHelper.GetYear(value, calendar);
                // The rule is picked by calendar year. Its start year and its end year
                // are both included.
                var adjustmentRule = TimeZoneInfo.Local.GetAdjustmentRules().FirstOrDefault(x => year >= x.DateStart.Year && year <= x.DateEnd.Year);
                // Inside the rule's date range, only the advance mode adds DaylightDelta. With the
                // set-back mode in that range, the offset comes back unchanged.
                if (adjustmentRule != null && value > adjustmentRule.DateStart && value <= adjustmentRule.DateEnd)
                {
                    if (daylightTimeAdjustment == DaylightTimeAdjustment.AdvanceGMTOffsetForTheDaylightSavingTime)
                        return gmtOffset.Add(adjustmentRule.DaylightDelta);
                }
                else if (adjustmentRule != null && daylightTimeAdjustment == DaylightTimeAdjustment.SetGMTOffsetBackForTheStandardTime)
                {
                    // Reached only when the value lies outside the found rule's range. If no rule
                    // matches the year, the plain gmtOffset is returned.
                    return gmtOffset.Subtract(adjustmentRule.DaylightDelta);
                }
            }
            return gmtOffset;
        }
    }
}
