/*
 * Flags that allow whitespace while parsing dates.
 */
using System;

#nullable disable
namespace C1.Win.Input
{
    [Flags]
    public enum DateTimeStyles
    {
        None = 0,
        AllowInnerWhite = 4,
        AllowLeadingWhite = 1,
        AllowTrailingWhite = 2,
        /// <summary>
        /// AllowWhiteSpaces is the union of the three whitespace bits, 1, 2 and 4, giving 7.
        /// </summary>
        AllowWhiteSpaces = AllowTrailingWhite | AllowInnerWhite | AllowLeadingWhite, // 0x00000007
        NoCurrentDateDefault = 8,
    }
}
