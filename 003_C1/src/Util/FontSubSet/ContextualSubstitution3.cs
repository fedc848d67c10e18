using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Contextual substitution, format 3: one coverage per input position.
        /// </summary>
        internal class ContextualSubstitution3 : Substitution
        {
            /// <summary>
            /// Coverages[i] must cover input glyph i; Lookups act at positions within that
            /// sequence.
            /// </summary>
            public ContextualSubstitution3(CoverageTable[] coverages, RuleLookup[] lookups)
                : base(3)
            {
                Coverages = coverages;
                Lookups = lookups;
            }

            public CoverageTable[] Coverages { get; private set; }
            public RuleLookup[] Lookups { get; private set; }
        }
    }
}
