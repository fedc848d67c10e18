using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A lookup that a contextual rule applies at a position of its input.
        /// </summary>
        internal struct RuleLookup
        {
            public RuleLookup(ushort sequenceIndex, ushort lookupIndex)
            {
                SequenceIndex = sequenceIndex;
                LookupIndex = lookupIndex;
            }

            public ushort SequenceIndex;
            public ushort LookupIndex;
        }
    }
}
