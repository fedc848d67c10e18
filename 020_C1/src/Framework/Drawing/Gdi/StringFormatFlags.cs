/*
 * Single-bit string layout flags starting at 256, with Nothing as the empty set.
 */
using System;

#nullable disable
namespace C1.Framework.Drawing.Gdi
{
    [Flags]
    public enum StringFormatFlags
    {
        Nothing = 0,
        LineLimit = 256, // 0x00000100
        MultiLine = 512, // 0x00000200
        /// <summary>
        /// NoWrap and WordWrap are separate bits, so both can be set at once.
        /// </summary>
        NoWrap = 1024, // 0x00000400
        WordWrap = 2048, // 0x00000800
        RightToLeft = 4096, // 0x00001000
        Vertical = 8192, // 0x00002000
        NoClip = 16384, // 0x00004000
        ExpandTabs = 32768, // 0x00008000
    }
}
