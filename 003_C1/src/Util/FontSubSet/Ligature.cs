using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A ligature glyph and the components it replaces, the first one included.
        /// </summary>
        internal class Ligature
        {
            public Ligature(ushort ligGlyph, ushort[] components)
            {
                LigGlyph = ligGlyph;
                Components = components;
            }

            public ushort LigGlyph { get; private set; }
            public ushort[] Components { get; private set; }
        }
    }
}
