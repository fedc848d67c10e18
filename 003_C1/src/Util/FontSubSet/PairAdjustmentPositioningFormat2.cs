using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Pair adjustment, format 2: values by the classes of the first and second glyph.
        /// </summary>
        internal class PairAdjustmentPositioningFormat2 : PairAdjustmentPositioning
        {
            public PairAdjustmentPositioningFormat2(CoverageTable coverage, ClassTable classDef1, ClassTable classDef2,
                int class1Count, int class2Count, ValuePair[][] classRecords)
                : base(2, coverage)
            {
                ClassDef1 = classDef1;
                ClassDef2 = classDef2;
                ClassRecords = classRecords;
            }

            public ClassTable ClassDef1 { get; private set; }
            public ClassTable ClassDef2 { get; private set; }
            /// <summary>Rows by first class, columns by second class.</summary>
            public ValuePair[][] ClassRecords { get; private set; }
        }
    }
}
