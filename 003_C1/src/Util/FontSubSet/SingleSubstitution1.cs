using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Single substitution, format 1: the covered glyphs move by a delta.
        /// </summary>
        internal class SingleSubstitution1 : Substitution
        {
            public SingleSubstitution1(CoverageTable coverage, short delta)
                : base(1)
            {
                Coverage = coverage;
                Delta = delta;
            }

            public CoverageTable Coverage { get; private set; }
            public short Delta { get; private set; }
        }
    }
}
