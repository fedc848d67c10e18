/*
 * Format choices numbered in declaration order from DefaultFormat = 0. They cover selector
 * entries, then numeric, boolean and date/time formats.
 */
#nullable disable
namespace C1.Win.Input
{
    public enum FormatType
    {
        /// <summary>
        /// Values are implicit, so inserting a member shifts every later value, including any that
        /// have been stored or serialized.
        /// </summary>
        DefaultFormat,
        UseEvent,
        CustomFormat,
        GeneralNumber,
        Currency,
        FixedPoint,
        StandardNumber,
        Percent,
        Scientific,
        RoundTrip,
        Integer,
        Hexadecimal,
        /// <summary>
        /// YesNo, TrueFalse and OnOff form the boolean group, between the numeric and date formats.
        /// </summary>
        YesNo,
        TrueFalse,
        OnOff,
        GeneralDate,
        LongDate,
        MediumDate,
        ShortDate,
        LongTime,
        MediumTime,
        ShortTime,
        LongDateShortTime,
        LongDateLongTime,
        ShortDateShortTime,
        ShortDateLongTime,
        MonthAndDay,
        DateAndTimeGMT,
        DateTimeSortable,
        GMTSortable,
        LongDateTimeGMT,
        YearAndMonth,
    }
}
