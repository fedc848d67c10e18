using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Reverse chaining contextual single substitution: one substitute per coverage index, in the
        /// context of the backtrack (nearest first) and lookahead coverages.
        /// </summary>
        internal class ReverseChainingContextSingleSubstitution : Substitution
        {
            public ReverseChainingContextSingleSubstitution(CoverageTable coverage, CoverageTable[] backtrack,
                CoverageTable[] lookahead, ushort[] glyphs)
                : base(1)
            {
                Coverage = coverage;
                Backtrack = backtrack;
                Lookahead = lookahead;
                Glyphs = glyphs;
            }

            public CoverageTable Coverage { get; private set; }
            public CoverageTable[] Backtrack { get; private set; }
            public CoverageTable[] Lookahead { get; private set; }
            public ushort[] Glyphs { get; private set; }
        }
    }
}
