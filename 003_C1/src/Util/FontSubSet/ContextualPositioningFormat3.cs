using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Contextual positioning, format 3: one coverage per input position.
        /// </summary>
        internal class ContextualPositioningFormat3 : Positioning
        {
            /// <summary>
            /// Coverages[i] must cover input glyph i; PosLookups act at positions within that
            /// sequence.
            /// </summary>
            public ContextualPositioningFormat3(CoverageTable[] coverages, PosLookup[] posLookups)
                : base(3)
            {
                Coverages = coverages;
                PosLookups = posLookups;
            }

            public CoverageTable[] Coverages { get; private set; }
            public PosLookup[] PosLookups { get; private set; }
        }
    }
}
