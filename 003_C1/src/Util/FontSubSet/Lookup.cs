using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// The lookup flags that GSUB and GPOS lookups share.
        /// </summary>
        internal abstract class Lookup
        {
            private readonly ushort _lookupFlag;

            protected Lookup(ushort lookupFlag)
            {
                _lookupFlag = lookupFlag;
            }

            /// <summary>Cursive attachment runs right to left.</summary>
            public bool RightToLeft { get { return (_lookupFlag & 1) != 0; } }
            public bool IgnoreBaseGlyphs { get { return (_lookupFlag & 2) != 0; } }
            public bool IgnoreLigatures { get { return (_lookupFlag & 4) != 0; } }
            public bool IgnoreMarks { get { return (_lookupFlag & 8) != 0; } }
            /// <summary>A mark filtering set index follows the subtable offsets.</summary>
            public bool UseMarkFilteringSet { get { return (_lookupFlag & 0x10) != 0; } }
            public ushort MarkFilteringSet { get; set; }
        }
    }
}
