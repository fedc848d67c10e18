using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// GPOS lookup types.
        /// </summary>
        internal enum GPosLookupType : ushort
        {
            /// <summary>
            /// Values are the GPOS lookup type numbers, so a ushort read from the font casts
            /// directly.
            /// </summary>
            SingleAdjustment = 1,
            PairAdjustment = 2,
            CursiveAttachment = 3,
            MarkToBaseAttachment = 4,
            MarkToLigatureAttachment = 5,
            MarkToMarkAttachment = 6,
            Contextual = 7,
            ChainingContextual = 8,
            Extention = 9
        }
    }
}
