using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Single adjustment, format 1: one value for all covered glyphs.
        /// </summary>
        internal class SingleAdjustmentPositioningFormat1 : Positioning
        {
            /// <summary>
            /// Every glyph that Coverage covers takes the same ValueRecord; the base is given
            /// format number 1.
            /// </summary>
            public SingleAdjustmentPositioningFormat1(CoverageTable coverage, ValueRecord valueRecord)
                : base(1)
            {
                Coverage = coverage;
                ValueRecord = valueRecord;
            }

            public CoverageTable Coverage { get; private set; }
            public ValueRecord ValueRecord { get; private set; }
        }
    }
}
