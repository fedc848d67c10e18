using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A GPOS subtable.
        /// </summary>
        internal abstract class Positioning
        {
            /// <summary>
            /// posFormat is the subtable format number; each subclass passes its own constant.
            /// </summary>
            protected Positioning(int posFormat)
            {
                PosFormat = posFormat;
            }

            public int PosFormat { get; private set; }
        }
    }
}
