using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Chained contextual substitution, format 2: chained class rules, with one class table each
        /// for the backtrack, input and lookahead glyphs.
        /// </summary>
        internal class ChainedContextualSubstitution2 : Substitution
        {
            public ChainedContextualSubstitution2(CoverageTable coverage, ClassTable backtrack, ClassTable input,
                ClassTable lookahead, SubRuleSet[] ruleSets)
                : base(2)
            {
                Coverage = coverage;
                Backtrack = backtrack;
                Input = input;
                Lookahead = lookahead;
                RuleSets = ruleSets;
            }

            public CoverageTable Coverage { get; private set; }
            public ClassTable Backtrack { get; private set; }
            public ClassTable Input { get; private set; }
            public ClassTable Lookahead { get; private set; }
            public SubRuleSet[] RuleSets { get; private set; }
        }
    }
}
