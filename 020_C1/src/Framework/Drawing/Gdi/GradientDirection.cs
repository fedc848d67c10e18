/*
 * Single-bit direction flags, so a horizontal direction and a vertical direction can be combined.
 */
using System;

#nullable disable
namespace C1.Framework.Drawing.Gdi
{
    [Flags]
    public enum GradientDirection
    {
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8,
    }
}
