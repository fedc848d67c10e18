/*
 * Single-bit flags naming which parse settings are inherited.
 */
using System;

#nullable disable
namespace C1.Win.Input
{
    [Flags]
    public enum ParseInfoInheritProperties
    {
        None = 0,
        CaseSensitive = 1,
        FormatType = 2,
        CustomFormat = 4,
        NullText = 8,
        EmptyAsNull = 16, // 0x00000010
        ErrorMessage = 32, // 0x00000020
        TrimStart = 64, // 0x00000040
        TrimEnd = 128, // 0x00000080
        /// <summary>
        /// All ORs the eight flags 1 through 128 into 255; a new flag is not part of All unless it
        /// is added here.
        /// </summary>
        All = FormatType | CaseSensitive | CustomFormat | NullText | EmptyAsNull | ErrorMessage | TrimStart | TrimEnd, // 0x000000FF
    }
}
