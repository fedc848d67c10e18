using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Contextual substitution, format 1: glyph rules per coverage index.
        /// </summary>
        internal class ContextualSubstitution1 : Substitution
        {
            /// <summary>
            /// RuleSets[i] holds the rules for the glyph at coverage index i of Coverage.
            /// </summary>
            public ContextualSubstitution1(CoverageTable coverage, SubRuleSet[] ruleSets)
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
