/*
 * Decodes the 'loca' table into numGlyphs + 1 byte offsets; the extra final entry marks where the
 * last glyph ends, so glyph i spans Offsets[i] up to Offsets[i+1]. The short form stores 16-bit
 * values at half their true size, and the long form stores 32-bit offsets as they are.
 */
namespace GrapeCity.Documents.Text
{
    //@C1IgnoreNamespace
    internal class LocaTable :IFontTable
    {
        //@C1NamingConvention.FieldWithTrailingUnderscore
        private readonly int[] _offsets;

        //@C1IgnoreExcess
        public int[] Offsets 
        {
            get
            {
                return _offsets;
            }
        }

        //@C1IgnoreNamespace
        internal unsafe LocaTable(byte* p, int numGlyphs, bool longOffsets)
        {
            _offsets = new int[numGlyphs + 1];
            if (!longOffsets)
            {
                for (int i = 0; i <= numGlyphs; i++)
                {
                    // Example: a stored short value of 0x0120 becomes 0x240 (576). The entry's
                    // byte position is i*2 here and i*4 in the long form.
                    _offsets[i] = BE.ReadUSHORT_Int(p, i << 1) << 1;
                }
                return;
            }
            for (int i = 0; i <= numGlyphs; i++)
            {
                _offsets[i] = BE.ReadLONG(p, i << 2);
            }
        }
    }
}
