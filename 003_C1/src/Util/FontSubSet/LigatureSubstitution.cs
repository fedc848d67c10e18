using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Ligature substitution: one ligature set per coverage index.
        /// </summary>
        internal class LigatureSubstitution : Substitution
        {
            /// <summary>
            /// Sequences[i] holds the ligatures for the glyph at coverage index i; base(1) records
            /// substitution format 1.
            /// </summary>
            public LigatureSubstitution(CoverageTable coverage, Ligature[][] sequences)
                : base(1)
            {
                Coverage = coverage;
                Sequences = sequences;
            }

            public CoverageTable Coverage { get; private set; }
            public Ligature[][] Sequences { get; private set; }
        }
    }
}
