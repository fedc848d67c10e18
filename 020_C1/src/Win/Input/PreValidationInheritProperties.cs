/*
 * Flags for inherited pre-validation settings, using the same bit for each shared name as
 * ParseInfoInheritProperties.
 */
using System;

#nullable disable
namespace C1.Win.Input
{
    [Flags]
    public enum PreValidationInheritProperties
    {
        None = 0,
        CaseSensitive = 1,
        ErrorMessage = 32, // 0x00000020
        TrimStart = 64, // 0x00000040
        TrimEnd = 128, // 0x00000080
        /// <summary>
        /// All is 1 + 32 + 64 + 128 = 225 (0xE1).
        /// </summary>
        All = TrimEnd | TrimStart | ErrorMessage | CaseSensitive, // 0x000000E1
    }
}
