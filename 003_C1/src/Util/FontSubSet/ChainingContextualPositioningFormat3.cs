using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Chained contextual positioning, format 3: one coverage per backtrack (nearest first),
        /// input and lookahead position.
        /// </summary>
        internal class ChainingContextualPositioningFormat3 : Positioning
        {
            /// <summary>
            /// BacktrackCoverages[0] matches the glyph just before the input. InputCoverages[i]
            /// must cover input glyph i; PosLookups act at positions within the input.
            /// </summary>
            public ChainingContextualPositioningFormat3(CoverageTable[] backtrackCoverages, CoverageTable[] inputCoverages,
                CoverageTable[] lookaheadCoverages, PosLookup[] posLookups)
                : base(3)
            {
                BacktrackCoverages = backtrackCoverages;
                InputCoverages = inputCoverages;
                LookaheadCoverages = lookaheadCoverages;
                PosLookups = posLookups;
            }

            public CoverageTable[] BacktrackCoverages { get; private set; }
            public CoverageTable[] InputCoverages { get; private set; }
            public CoverageTable[] LookaheadCoverages { get; private set; }
            public PosLookup[] PosLookups { get; private set; }
        }
    }
}
