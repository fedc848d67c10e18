using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Contextual positioning, format 1: glyph rules per coverage index.
        /// </summary>
        internal class ContextualPositioningFormat1 : Positioning
        {
            /// <summary>
            /// PosRuleSets[i] holds the rules for the glyph at coverage index i of Coverage.
            /// </summary>
            public ContextualPositioningFormat1(CoverageTable coverage, PosRule[][] posRuleSets)
                : base(1)
            {
                Coverage = coverage;
                PosRuleSets = posRuleSets;
            }

            public CoverageTable Coverage { get; private set; }
            public PosRule[][] PosRuleSets { get; private set; }
        }
    }
}
