/*
 * Flags for inherited mask settings; their bits match the members of the same name in
 * ParseInfoInheritProperties.
 */
using System;

#nullable disable
namespace C1.Win.Input
{
    [Flags]
    public enum MaskInfoInheritProperties
    {
        None = 0,
        CaseSensitive = 1,
        EmptyAsNull = 16, // 0x00000010
        ErrorMessage = 32, // 0x00000020
        /// <summary>
        /// All is 1 + 16 + 32 = 49 (0x31).
        /// </summary>
        All = ErrorMessage | CaseSensitive | EmptyAsNull, // 0x00000031
    }
}
