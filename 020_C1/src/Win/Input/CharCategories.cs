/*
 * Single-bit character category flags that can be combined into one set.
 */
using System;

#nullable disable
namespace C1.Win.Input
{
    [Flags]
    public enum CharCategories
    {
        /// <summary>
        /// SingleByte and DoubleByte are separate bits, so one set can allow both widths.
        /// </summary>
        SingleByte = 1,
        DoubleByte = 2,
        Letter = 4,
        Number = 8,
        Symbol = 16, // 0x00000010
        UpperCase = 32, // 0x00000020
        LowerCase = 64, // 0x00000040
        Katakana = 128, // 0x00000080
        Hiragana = 256, // 0x00000100
        BigKana = 512, // 0x00000200
        AutoConvert = 1024, // 0x00000400
    }
}
