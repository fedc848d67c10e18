using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// The rules that start with one glyph or class.
        /// </summary>
        internal class SubRuleSet
        {
            public SubRuleSet(SubGlyphRule[] rules)
            {
                Rules = rules;
            }

            public SubGlyphRule[] Rules { get; private set; }
        }
    }
}
