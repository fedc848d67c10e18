/*
 * Flags for inherited post-validation settings, using the same bits as the other inherit-property
 * enums.
 */
using System;

#nullable disable
namespace C1.Win.Input
{
    [Flags]
    public enum PostValidationInheritProperties
    {
        None = 0,
        CaseSensitive = 1,
        ErrorMessage = 32, // 0x00000020
        /// <summary>
        /// All is 1 + 32 = 33 (0x21).
        /// </summary>
        All = ErrorMessage | CaseSensitive, // 0x00000021
    }
}
