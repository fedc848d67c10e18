using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Contextual substitution, format 2: class rules per class of the first glyph.
        /// </summary>
        internal class ContextualSubstitution2 : Substitution
        {
            /// <summary>
            /// ClassSets is indexed by the class CTDef gives the first glyph; Coverage decides
            /// whether the subtable applies at all.
            /// </summary>
            public ContextualSubstitution2(CoverageTable coverage, ClassTable classDef, SubRuleSet[] classSets)
                : base(2)
            {
                Coverage = coverage;
                CTDef = classDef;
                ClassSets = classSets;
            }

            public CoverageTable Coverage { get; private set; }
            public ClassTable CTDef { get; private set; }
            public SubRuleSet[] ClassSets { get; private set; }
        }
    }
}
