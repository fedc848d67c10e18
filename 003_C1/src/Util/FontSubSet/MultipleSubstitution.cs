using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Multiple substitution: one glyph sequence per coverage index.
        /// </summary>
        internal class MultipleSubstitution : Substitution
        {
            /// <summary>
            /// Sequences[i] replaces the glyph at coverage index i; base(1) records substitution
            /// format 1.
            /// </summary>
            public MultipleSubstitution(CoverageTable coverage, ushort[][] sequences)
                : base(1)
            {
                Coverage = coverage;
                Sequences = sequences;
            }

            public CoverageTable Coverage { get; private set; }
            public ushort[][] Sequences { get; private set; }
        }
    }
}
