/*
 * Character type codes. The values 0 to 12 are plain numbers, not bits, despite the Flags
 * attribute.
 */
using System;

#nullable disable
namespace C1.Win.Input
{
    [Serializable]
    [Flags]
    public enum CharTypes
    {
        OtherChar = 0,
        Control = 1,
        Numeric = 2,
        MathSymbol = 3,
        Symbol = 4,
        Punctuation = 5,
        Space = 6,
        UpperCase = 7,
        LowerCase = 8,
        Katakana = 9,
        Hiragana = 10, // 0x0000000A
        FarEastPunctation = 11, // 0x0000000B
        Hangul = 12, // 0x0000000C
        /// <summary>
        /// FullWidth (32768) lies above every type code, so it can be ORed with one of them; mask
        /// it off before comparing the type.
        /// </summary>
        FullWidth = 32768, // 0x00008000
    }
}
