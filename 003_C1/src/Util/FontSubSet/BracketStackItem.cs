using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// An opening bracket on the BD16 stack: its closing partner and its text position.
        /// </summary>
        private struct BracketStackItem
        {
            public int CodePoint;
            public int TextPos;
        }
    }
}
