using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A bracket pair found by BD16.
        /// </summary>
        private struct BracketListItem
        {
            public int OpeningBracketPos;
            public int ClosingBracketPos;
        }
    }
}
