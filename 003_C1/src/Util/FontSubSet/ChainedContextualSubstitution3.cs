using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Chained contextual substitution, format 3: one coverage per backtrack (nearest first),
        /// input and lookahead position.
        /// </summary>
        internal class ChainedContextualSubstitution3 : Substitution
        {
            /// <summary>
            /// Backtrack[0] matches the glyph just before the input. Input[i] must cover input
            /// glyph i; Lookups apply at positions within the input.
            /// </summary>
            public ChainedContextualSubstitution3(CoverageTable[] backtrack, CoverageTable[] input,
                CoverageTable[] lookahead, RuleLookup[] lookups)
                : base(3)
            {
                Backtrack = backtrack;
                Input = input;
                Lookahead = lookahead;
                Lookups = lookups;
            }

            public CoverageTable[] Backtrack { get; private set; }
            public CoverageTable[] Input { get; private set; }
            public CoverageTable[] Lookahead { get; private set; }
            public RuleLookup[] Lookups { get; private set; }
        }
    }
}
