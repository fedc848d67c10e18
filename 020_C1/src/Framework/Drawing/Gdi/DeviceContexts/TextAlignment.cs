/*
 * Flag values that combine one horizontal and one vertical text alignment. Left and Top are both
 * 0, so the zero value means left-top.
 */
using System;

#nullable disable
namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    [Flags]
    public enum TextAlignment
    {
        Left = 0,
        Right = 2,
        /// <summary>
        /// Center (6) contains the Right bit (2), so HasFlag(Right) is also true for Center.
        /// </summary>
        Center = 6,
        Top = 0,
        Bottom = 8,
        /// <summary>
        /// Baseline (24) contains the Bottom bit (8), so HasFlag(Bottom) is also true for Baseline.
        /// </summary>
        Baseline = 24, // 0x00000018
    }
}
