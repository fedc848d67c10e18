using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A GSUB subtable.
        /// </summary>
        internal abstract class Substitution
        {
            /// <summary>
            /// This is the subtable's format number: single substitution passes 1 or 2.
            /// </summary>
            protected Substitution(int substFormat)
            {
                SubstFormat = substFormat;
            }

            public int SubstFormat { get; private set; }
        }
    }
}
