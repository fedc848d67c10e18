using System;
using System.IO;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// A contextual positioning rule on glyph classes, the first one included.
        /// </summary>
        internal class PosClassRule
        {
            public ushort[] InputClasses { get; private set; }
            public PosLookup[] PosLookups { get; private set; }

            /// <summary>
            /// firstClass comes from the rule set's index, because the rule stores its input only
            /// from the second class on.
            /// </summary>
            public static PosClassRule Read(long offset, BinaryReader br, ushort firstClass)
            {
                long oldPosition = br.BaseStream.Position;
                br.BaseStream.Position = offset;
                try
                {
                    // glyphCount counts the first class too, so a rule of two classes stores just
                    // one.
                    int glyphCount = br.ReadUInt16();
                    int posCount = br.ReadUInt16();
                    var inputs = PosLookup.ReadInputs(br, firstClass, glyphCount);
                    return new PosClassRule { InputClasses = inputs, PosLookups = PosLookup.ReadList(br, posCount) };
                }
                finally
                {
                    br.BaseStream.Position = oldPosition;
                }
            }
        }
    }
}
