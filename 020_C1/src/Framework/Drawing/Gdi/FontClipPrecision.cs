/*
 * Byte-sized flags for font clipping precision.
 */
using System;

#nullable disable
namespace C1.Framework.Drawing.Gdi
{
    [Flags]
    public enum FontClipPrecision : byte
    {
        Default = 0,
        Character = 1,
        Stroke = 2,
        /// <summary>
        /// Mask (15) covers the low four bits that hold Default, Character or Stroke; the higher
        /// values are separate flags.
        /// </summary>
        Mask = 15, // 0x0F
        LeftHandAngles = 16, // 0x10
        TrueTypeAlways = 32, // 0x20
        DefaultDisable = 64, // 0x40
        /// <summary>
        /// DefaultOverride has the same value as DefaultDisable (64), so the two cannot be told
        /// apart.
        /// </summary>
        DefaultOverride = 64, // 0x40
        Embedded = 128, // 0x80
    }
}
