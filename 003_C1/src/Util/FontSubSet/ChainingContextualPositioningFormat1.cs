using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Chained contextual positioning, format 1: chained glyph rules per coverage index.
        /// </summary>
        internal class ChainingContextualPositioningFormat1 : Positioning
        {
            /// <summary>
            /// ChainPosSets[i] holds the rules for the glyph at coverage index i of Coverage.
            /// </summary>
            public ChainingContextualPositioningFormat1(CoverageTable coverage, ChainPosRule[][] chainPosSets)
                : base(1)
            {
                Coverage = coverage;
                ChainPosSets = chainPosSets;
            }

            public CoverageTable Coverage { get; private set; }
            public ChainPosRule[][] ChainPosSets { get; private set; }
        }
    }
}
