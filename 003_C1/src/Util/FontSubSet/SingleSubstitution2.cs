using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Single substitution, format 2: one substitute per coverage index.
        /// </summary>
        internal class SingleSubstitution2 : Substitution
        {
            /// <summary>
            /// Glyphs[i] replaces the glyph whose coverage index is i. For example, the glyph at
            /// coverage index 2 becomes Glyphs[2].
            /// </summary>
            public SingleSubstitution2(CoverageTable coverage, ushort[] glyphs)
                : base(2)
            {
                Coverage = coverage;
                Glyphs = glyphs;
            }

            public CoverageTable Coverage { get; private set; }
            public ushort[] Glyphs { get; private set; }
        }
    }
}
