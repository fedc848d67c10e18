using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A contextual rule: its input glyphs or classes, the first one included, and its lookups.
        /// </summary>
        internal class SubGlyphRule
        {
            public SubGlyphRule(ushort[] inputs, RuleLookup[] lookups)
            {
                Inputs = inputs;
                Lookups = lookups;
            }

            public ushort[] Inputs { get; private set; }
            public RuleLookup[] Lookups { get; private set; }
        }
    }
}
