using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Pair adjustment, format 1: a pair set per coverage index.
        /// </summary>
        internal class PairAdjustmentPositioningFormat1 : PairAdjustmentPositioning
        {
            public PairAdjustmentPositioningFormat1(CoverageTable coverage, GlyphValuePair[][] pairSets)
                : base(1, coverage)
            {
                PairSets = pairSets;
            }

            public GlyphValuePair[][] PairSets { get; private set; }
        }
    }
}
