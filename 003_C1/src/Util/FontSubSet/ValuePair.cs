using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// The adjustments of the first and second glyph of a pair; either may be null.
        /// </summary>
        internal class ValuePair
        {
            public ValuePair(ValueRecord value1, ValueRecord value2)
            {
                Value1 = value1;
                Value2 = value2;
            }

            public ValueRecord Value1 { get; private set; }
            public ValueRecord Value2 { get; private set; }
        }
    }
}
