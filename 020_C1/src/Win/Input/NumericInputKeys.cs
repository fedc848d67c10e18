/*
 * Single-bit flags for the numeric shortcut keys.
 */
using System;

#nullable disable
namespace C1.Win.Input
{
    [Flags]
    public enum NumericInputKeys
    {
        None = 0,
        F2 = 1,
        F3 = 2,
        F4 = 4,
        F9 = 8,
        Minus = 16, // 0x00000010
        Plus = 32, // 0x00000020
        Decimal = 64, // 0x00000040
        X = 128, // 0x00000080
        /// <summary>
        /// Standard is X, Decimal, Plus, Minus and F9, so 128+64+32+16+8 = 248, which leaves out F2
        /// to F4.
        /// </summary>
        Standard = X | Decimal | Plus | Minus | F9, // 0x000000F8
        /// <summary>
        /// All adds F2, F3 and F4 to Standard, giving 255.
        /// </summary>
        All = Standard | F4 | F3 | F2, // 0x000000FF
    }
}
