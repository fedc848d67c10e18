using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Chained contextual substitution, format 1: chained glyph rules per coverage index.
        /// </summary>
        internal class ChainedContextualSubstitution1 : Substitution
        {
            public ChainedContextualSubstitution1(CoverageTable coverage, SubRuleSet[] ruleSets)
                : base(1)
            {
                Coverage = coverage;
                RuleSets = ruleSets;
            }

            public CoverageTable Coverage { get; private set; }
            public SubRuleSet[] RuleSets { get; private set; }
        }
    }
}
