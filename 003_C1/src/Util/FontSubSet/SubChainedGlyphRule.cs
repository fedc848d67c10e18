using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A chained contextual rule: a contextual rule with the glyphs or classes before (nearest
        /// first) and after its input.
        /// </summary>
        internal class SubChainedGlyphRule : SubGlyphRule
        {
            public SubChainedGlyphRule(ushort[] backtrack, ushort[] inputs, ushort[] lookahead, RuleLookup[] lookups)
                : base(inputs, lookups)
            {
                Backtrack = backtrack;
                Lookahead = lookahead;
            }

            public ushort[] Backtrack { get; private set; }
            public ushort[] Lookahead { get; private set; }
        }
    }
}
