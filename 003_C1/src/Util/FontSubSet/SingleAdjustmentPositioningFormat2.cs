using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Single adjustment, format 2: one value per coverage index.
        /// </summary>
        internal class SingleAdjustmentPositioningFormat2 : Positioning
        {
            /// <summary>
            /// The glyph at coverage index i takes ValueRecords[i], so the array is read by
            /// coverage index, not by glyph id.
            /// </summary>
            public SingleAdjustmentPositioningFormat2(CoverageTable coverage, ValueRecord[] valueRecords)
                : base(2)
            {
                Coverage = coverage;
                ValueRecords = valueRecords;
            }

            public CoverageTable Coverage { get; private set; }
            public ValueRecord[] ValueRecords { get; private set; }
        }
    }
}
