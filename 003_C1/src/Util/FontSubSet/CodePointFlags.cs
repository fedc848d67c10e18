using System;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// Per code point flags found before shaping: cluster and word starts, break and width
        /// classes, and the orientation in vertical text.
        /// </summary>
        [Flags]
        public enum CodePointFlags
        {
            None = 0,
            /// <summary>The code point starts a grapheme cluster.</summary>
            GraphemeStart = 0x0001,
            Narrow = 0x0004,
            Wide = 0x0008,
            /// <summary>Neither narrow nor wide; with both bits clear the width is ambiguous.</summary>
            NeutralWidth = Narrow | Wide,
            Whitespace = 0x0010,
            Tabulation = 0x0020,
            SoftHyphen = 0x0040,
            InlineObject = 0x0080,
            /// <summary>A word starts at the code point, so a line may break before it.</summary>
            WordStart = 0x0100,
            OptionalLineBreakAfter = WordStart,
            MustBreak = 0x0300,
            BreakAfterMask = 0x0300,
            /// <summary>Laid out sideways in vertical text.</summary>
            Sideways = 0x0400,
            /// <summary>Upright in vertical text when the font has a vertical form.</summary>
            UprightIfTransformed = 0x0800,
            SidewaysIfNotTransformed = Sideways | UprightIfTransformed
        }
    }
}
