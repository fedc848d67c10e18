/*
 * Three daylight adjustment options; NoAdjustments is zero and the default.
 */
namespace C1.Win.Input
{
    public enum DaylightTimeAdjustment
    {
        NoAdjustments,
        AdvanceGMTOffsetForTheDaylightSavingTime,
        SetGMTOffsetBackForTheStandardTime,
    }
}
