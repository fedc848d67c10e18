/*
 * Packs one run of codes with one or two byte values into a 6-byte record whose top bit picks the
 * layout: a long form with a 24-bit first code, 16-bit extra count and one value, or a short form
 * with a 23-bit first code, 8-bit count and two values. CopyTo picks the layout from Value2, with
 * 255 marking the one-value form.
 */
namespace GrapeCity.Documents.Text
{
    internal struct UCDInterval
    {
        public int FirstCode;
        public ushort ExtraCount;
        public byte Value;
        public byte Value2;

        internal unsafe UCDInterval(byte* p)
        {
            int i = (p[0] << 16) | (p[1] << 8) | p[2];

            // High bit clear means the long form, so its FirstCode is below 0x800000.
            if ((i & 0x800000) == 0)
            {
                //0xxxxxxx xxxxxxxx xxxxxxxx xxxxxxxx xxxxxxxx xxxxxxxx
                FirstCode = i;                      //24 bits
                ExtraCount = (ushort)((p[3] << 8) + p[4]);  //16 bits
                Value = p[5];                       //8 bits
                // 255 marks a record that had no second value, so CopyTo writes it in the long
                // form again.
                Value2 = 255;
            }
            else
            {
                //1xxxxxxx xxxxxxxx xxxxxxxx nnnnnnnn vvvvvvvv vvvvvvvv
                FirstCode = i & 0x7fffff;           //23 bits
                ExtraCount = p[3];                  //8 bits
                Value = p[4];                       //8 bits
                Value2 = p[5];                      //8 bits
            }
        }

        /// <summary>
        /// Inclusive end: FirstCode 65 with ExtraCount 25 gives 90.
        /// </summary>
        internal int LastCode
        {
            get { return FirstCode + ExtraCount; }
        }

        internal void CopyTo(byte[] bytes)
        {
            uint i = (uint)FirstCode;
            // Any interval with Value2 equal to 255 is written in the long form and reads back
            // with one value. The short form keeps only the low byte of ExtraCount, so it needs a
            // count of 255 or less.
            if (Value2 == 255)
            {
                bytes[0] = (byte)(i >> 16);
                bytes[1] = (byte)(i >> 8);
                bytes[2] = (byte)i;

                bytes[3] = (byte)(ExtraCount >> 8);
                bytes[4] = (byte)ExtraCount;
                bytes[5] = Value;
            }
            else
            {
                i |= 0x800000;
                bytes[0] = (byte)(i >> 16);
                bytes[1] = (byte)(i >> 8);
                bytes[2] = (byte)i;

                bytes[3] = (byte)ExtraCount;
                bytes[4] = Value;
                bytes[5] = Value2;
            }
        }
    }
}
