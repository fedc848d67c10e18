/*
 * Flag values for text layout that combine horizontal and vertical placement with wrapping,
 * ellipsis, prefix, clipping and direction options.
 */
using System;

#nullable disable
namespace C1.Framework.Drawing.Gdi.DeviceContexts
{
    [Flags]
    public enum TextFormat
    {
        /// <summary>
        /// Default, Top and Left are all 0, so the zero value means top-left with no options, and
        /// HasFlag on any of the three is always true.
        /// </summary>
        Default = 0,
        Top = 0,
        /// <summary>
        /// The vertical placements are 0, 4 and 8 and the horizontal ones are 0, 1 and 2, so one of
        /// each can be ORed without overlap.
        /// </summary>
        VerticalCenter = 4,
        Bottom = 8,
        Left = 0,
        HorizontalCenter = 1,
        Right = 2,
        EndEllipsis = 32768, // 0x00008000
        WordEllipsis = 262144, // 0x00040000
        PathEllipsis = 16384, // 0x00004000
        NoPrefix = 2048, // 0x00000800
        HidePrefix = 1048576, // 0x00100000
        PrefixOnly = 2097152, // 0x00200000
        NoClip = 256, // 0x00000100
        ExternalLeading = 512, // 0x00000200
        EditControl = 8192, // 0x00002000
        RightToLeft = 131072, // 0x00020000
        SingleLine = 32, // 0x00000020
        WordBreak = 16, // 0x00000010
        NoFullWidthCharacterBreak = 524288, // 0x00080000
        ExpandTabs = 64, // 0x00000040
    }
}
