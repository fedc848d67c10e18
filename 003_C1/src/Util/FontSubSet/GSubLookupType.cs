using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// GSUB lookup types.
        /// </summary>
        internal enum GSubLookupType : ushort
        {
            /// <summary>
            /// Values are the GSUB lookup type numbers, so a raw ushort casts directly.
            /// </summary>
            Single = 1,
            Multiple = 2,
            Alternate = 3,
            Ligature = 4,
            Contextual = 5,
            ChainedContextual = 6,
            Extension = 7,
            ReverseChainedSingle = 8
        }
    }
}
