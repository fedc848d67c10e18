/*
 * Holds the metrics and flags of a font's OS/2 table, read field by field from big-endian bytes in
 * the constructor and written back in the same order by Serialize. Which fields are present
 * depends on the version: version 0 ends after the Windows ascent and descent, 1 adds the
 * code-page ranges, 2 to 4 add x-height through max context, and 5 adds the optical point sizes.
 * Clone makes a shallow copy whose design-unit metrics are rescaled from one units-per-em to
 * another, rounding through the Scale overloads. TestUnicodeRange and TestCodePageRange look up
 * single bits in the range masks.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    class Os2Table : IFontTable
    {

        /// <summary>
        /// Precondition: p holds at least 78 bytes, plus 8 more when the version is above 0. length
        /// is consulted only before the version 2 fields are read.
        /// </summary>
        internal unsafe Os2Table(byte* p, int length)
        {
            int version = BE.ReadUSHORT_Int(p + 0);
            _version = (ushort)version;
            _xAvgCharWidth = BE.ReadSHORT(p + 2);
            _usWeightClass = BE.ReadUSHORT(p + 4);
            _usWidthClass = BE.ReadUSHORT(p + 6);
            _fsType = BE.ReadUSHORT(p + 8);
            _ySubscriptXSize = BE.ReadSHORT(p + 10);
            _ySubscriptYSize = BE.ReadSHORT(p + 12);
            _ySubscriptXOffset = BE.ReadSHORT(p + 14);
            _ySubscriptYOffset = BE.ReadSHORT(p + 16);
            _ySuperscriptXSize = BE.ReadSHORT(p + 18);
            _ySuperscriptYSize = BE.ReadSHORT(p + 20);
            _ySuperscriptXOffset = BE.ReadSHORT(p + 22);
            _ySuperscriptYOffset = BE.ReadSHORT(p + 24);
            _yStrikeoutSize = BE.ReadSHORT(p + 26);
            _yStrikeoutPosition = BE.ReadSHORT(p + 28);
            _sFamilyClass = (FontFamilyClass)BE.ReadSHORT(p + 30);
            _panose = U.ReadBytes(p + 32, 10);
            _ulUnicodeRange = new uint[4];
            _ulUnicodeRange[0] = BE.ReadULONG(p + 42);
            _ulUnicodeRange[1] = BE.ReadULONG(p + 46);
            _ulUnicodeRange[2] = BE.ReadULONG(p + 50);
            _ulUnicodeRange[3] = BE.ReadULONG(p + 54);
            uint vendorCode = BE.ReadULONG(p + 58);
            _achVendID = vendorCode;
            // The vendor code's four bytes, high byte first, each become one char of VendorID.
            // _achVendID keeps the raw value so Serialize can write it back.
            _vendorID = new string(
                new char[] { 
                    (char)(vendorCode >> 24),    (char)((vendorCode >> 16) & 0xFF),
                    (char)((vendorCode >> 8) & 0xFF),   (char)(vendorCode & 0xFF)
                });
            _fsSelection = BE.ReadUSHORT(p + 62);
            _usFirstCharIndex = BE.ReadUSHORT(p + 64);
            _usLastCharIndex = BE.ReadUSHORT(p + 66);
            _sTypoAscender = BE.ReadSHORT(p + 68);
            _sTypoDescender = BE.ReadSHORT(p + 70);
            _sTypoLineGap = BE.ReadSHORT(p + 72);
            _usWinAscent = BE.ReadUSHORT(p + 74);
            _usWinDescent = BE.ReadUSHORT(p + 76);
            if (version > 0)
            {
                _ulCodePageRange1 = BE.ReadULONG(p + 78);
                _ulCodePageRange2 = BE.ReadULONG(p + 82);
                if (version > 1)
                {
                    // A table that claims version 2 or higher but is shorter than 96 bytes is
                    // treated as version 1. The code-page ranges are kept, the later fields keep
                    // their defaults (x-height and cap height stay -1), and Serialize then writes
                    // the shorter version 1 layout.
                    if (length < 96)
                    {
                        _version = 1;
                        return;
                    }
                    _sxHeight = BE.ReadSHORT(p + 86);
                    _sCapHeight = BE.ReadSHORT(p + 88);
                    _usDefaultChar = BE.ReadUSHORT(p + 90);
                    _usBreakChar = BE.ReadUSHORT(p + 92);
                    _usMaxContext = BE.ReadUSHORT(p + 94);
                    // Versions above 4 also read the two optical point sizes at offsets 96 and 98.
                    if (version > 4)
                    {
                        _usLowerOpticalPointSize = BE.ReadUSHORT(p + 96);
                        _usUpperOpticalPointSize = BE.ReadUSHORT(p + 98);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy of bt with every design-unit metric multiplied by targetUnitsPerEm /
        /// btUnitPerEm. Weight, width, flags, PANOSE, ranges and vendor are carried over unchanged.
        /// MemberwiseClone is shallow, so the copy shares the _panose and _ulUnicodeRange arrays
        /// with bt. For example, going from 1000 to 2048 units gives a factor of 2.048, and a typo
        /// ascender of 800 becomes 1638.
        /// </summary>
        internal static Os2Table Clone(Os2Table bt, int btUnitPerEm, int targetUnitsPerEm)
        {
            var r = (Os2Table)bt.MemberwiseClone();
            var factor = (float)targetUnitsPerEm / btUnitPerEm;
            r._xAvgCharWidth = Scale(r._xAvgCharWidth, factor);
            r._ySubscriptXSize = Scale(r._ySubscriptXSize, factor);
            r._ySubscriptYSize = Scale(r._ySubscriptYSize, factor);
            r._ySubscriptXOffset = Scale(r._ySubscriptXOffset, factor);
            r._ySubscriptYOffset = Scale(r._ySubscriptYOffset, factor);
            r._ySuperscriptXSize = Scale(r._ySuperscriptXSize, factor);
            r._ySuperscriptYSize = Scale(r._ySuperscriptYSize, factor);
            r._ySuperscriptXOffset = Scale(r._ySuperscriptXOffset, factor);
            r._ySuperscriptYOffset = Scale(r._ySuperscriptYOffset, factor);
            r._yStrikeoutSize = Scale(r._yStrikeoutSize, factor);
            r._yStrikeoutPosition = Scale(r._yStrikeoutPosition, factor);
            r._sTypoAscender = Scale(r._sTypoAscender, factor);
            r._sTypoDescender = Scale(r._sTypoDescender, factor);
            r._sTypoLineGap = Scale(r._sTypoLineGap, factor);
            r._usWinAscent = Scale(r._usWinAscent, factor);
            r._usWinDescent = Scale(r._usWinDescent, factor);
            // Heights left at -1 (no version 2 data) or at 0 are not scaled, so the -1 marker
            // survives cloning.
            if (r._sxHeight > 0)
            {
                r._sxHeight = Scale(r._sxHeight, factor);
            }
            if (r._sCapHeight > 0)
            {
                r._sCapHeight = Scale(r._sCapHeight, factor);
            }
            return r;
        }

        /// <summary>
        /// Rounds half away from zero by adding or subtracting 0.5 before truncating; for example,
        /// with factor 1.5, 3 becomes 5 and -3 becomes -5. Results outside the short range wrap in
        /// the cast.
        /// </summary>
        internal static short Scale(short v, float factor) => (short)(int)(v >= 0 ? factor * v + 0.5f : factor * v - 0.5f);

        /// <summary>
        /// Unsigned variant: adds 0.5 and truncates, so with factor 0.5 a value of 3 (1.5) gives 2.
        /// </summary>
        internal static ushort Scale(ushort v, float factor) => (ushort)(int)(factor * v + 0.5f);

        /// <summary>
        /// Appends the table at fw.NextPosition in the same field order the constructor reads, then
        /// records its tag, offset and length in tables.
        /// </summary>
        internal void Serialize(FontWriter fw, List<TableRec> tables)
        {
            var tr = new TableRec()
            {
                Tag = TableTag.OS2,
                Offset = fw.NextPosition
            };
            // Versions above 5 are written as 5, the last layout this class holds. The space
            // reserved is that layout's size: 100 bytes for version 5, 96 for 2 to 4, 86 for 1 and
            // 78 for 0.
            int version = Math.Min(5, (int)_version);
            fw.EnsureExtraSpace(version > 4 ? 100 : (version > 1 ? 96 : (version > 0 ? 86 : 78)));
            fw.WriteInt_USHORT(version);
            fw.WriteSHORT(_xAvgCharWidth);
            fw.WriteUSHORT(_usWeightClass);
            fw.WriteUSHORT(_usWidthClass);
            fw.WriteUSHORT(_fsType);
            fw.WriteSHORT(_ySubscriptXSize);
            fw.WriteSHORT(_ySubscriptYSize);
            fw.WriteSHORT(_ySubscriptXOffset);
            fw.WriteSHORT(_ySubscriptYOffset);
            fw.WriteSHORT(_ySuperscriptXSize);
            fw.WriteSHORT(_ySuperscriptYSize);
            fw.WriteSHORT(_ySuperscriptXOffset);
            fw.WriteSHORT(_ySuperscriptYOffset);
            fw.WriteSHORT(_yStrikeoutSize);
            fw.WriteSHORT(_yStrikeoutPosition);
            fw.WriteSHORT((short)_sFamilyClass);
            fw.WriteDATA(_panose);
            fw.WriteULONG(_ulUnicodeRange[0]);
            fw.WriteULONG(_ulUnicodeRange[1]);
            fw.WriteULONG(_ulUnicodeRange[2]);
            fw.WriteULONG(_ulUnicodeRange[3]);
            fw.WriteULONG(_achVendID);
            fw.WriteUSHORT(_fsSelection);
            fw.WriteUSHORT(_usFirstCharIndex);
            fw.WriteUSHORT(_usLastCharIndex);
            fw.WriteSHORT(_sTypoAscender);
            fw.WriteSHORT(_sTypoDescender);
            fw.WriteSHORT(_sTypoLineGap);
            fw.WriteUSHORT(_usWinAscent);
            fw.WriteUSHORT(_usWinDescent);
            if (version > 0)
            {
                fw.WriteULONG(_ulCodePageRange1);
                fw.WriteULONG(_ulCodePageRange2);
                if (version > 1)
                {
                    fw.WriteSHORT(_sxHeight);
                    fw.WriteSHORT(_sCapHeight);
                    fw.WriteUSHORT(_usDefaultChar);
                    fw.WriteUSHORT(_usBreakChar);
                    fw.WriteUSHORT(_usMaxContext);
                    if (version > 4)
                    {
                        fw.WriteUSHORT(_usLowerOpticalPointSize);
                        fw.WriteUSHORT(_usUpperOpticalPointSize);
                    }
                }
            }
            // The length is taken before padding, so the pad bytes added for four-byte alignment
            // are not counted in the table record.
            tr.Length = fw.NextPosition - tr.Offset;
            tables.Add(tr);
            fw.PadToFourBytePosition();
        }

        //  fields version 0

        private readonly ushort _version;
        /// <summary>
        /// The metric fields that Clone rescales are not readonly, so the copy can be updated; the
        /// rest stay readonly.
        /// </summary>
        private short _xAvgCharWidth;
        private readonly ushort _usWeightClass;
        private readonly ushort _usWidthClass;
        private readonly ushort _fsType;
        private short _ySubscriptXSize;
        private short _ySubscriptYSize;
        private short _ySubscriptXOffset;
        private short _ySubscriptYOffset;
        private short _ySuperscriptXSize;
        private short _ySuperscriptYSize;
        private short _ySuperscriptXOffset;
        private short _ySuperscriptYOffset;
        private short _yStrikeoutSize;
        private short _yStrikeoutPosition;
        private readonly FontFamilyClass _sFamilyClass;
        /// <summary>
        /// Ten PANOSE classification bytes, shared with any clone.
        /// </summary>
        private readonly byte[] _panose;
        /// <summary>
        /// Four 32-bit masks holding 128 Unicode range bits in all; bit n lives in word n / 32.
        /// </summary>
        private readonly uint[] _ulUnicodeRange;
        private readonly uint _achVendID;
        private readonly string _vendorID;
        private readonly ushort _fsSelection;
        private readonly ushort _usFirstCharIndex;
        private readonly ushort _usLastCharIndex;
        private short _sTypoAscender;
        private short _sTypoDescender;
        private short _sTypoLineGap;
        private ushort _usWinAscent;
        private ushort _usWinDescent;
        private readonly uint _ulCodePageRange1;
        private readonly uint _ulCodePageRange2;

        public ushort Version => _version;
        public short AvgCharWidth => _xAvgCharWidth;
        public ushort WeightClass => _usWeightClass;
        public ushort WidthClass => _usWidthClass;
        public ushort TypeFlags => _fsType;
        public short SubscriptXSize => _ySubscriptXSize;
        public short SubscriptYSize => _ySubscriptYSize;
        public short SubscriptXOffset => _ySubscriptXOffset;
        public short SubscriptYOffset => _ySubscriptYOffset;
        public short SuperscriptXSize => _ySuperscriptXSize;
        public short SuperscriptYSize => _ySuperscriptYSize;
        public short SuperscriptXOffset => _ySuperscriptXOffset;
        public short SuperscriptYOffset => _ySuperscriptYOffset;
        public short StrikethroughThickness => _yStrikeoutSize;
        public short StrikethroughPosition => _yStrikeoutPosition;
        public FontFamilyClass FamilyClass => _sFamilyClass;
        public byte[] Panose => _panose;

        /// <summary>
        /// Picks word index &gt;&gt; 5 and bit index &amp; 31; for example, index 33 tests bit 1 of
        /// the second word. Indexes outside 0 to 127 throw IndexOutOfRangeException.
        /// </summary>
        public bool TestUnicodeRange(int unicodeRangeIndex) =>
            ((int)_ulUnicodeRange[unicodeRangeIndex >> 5] & (1 << (unicodeRangeIndex & 31))) != 0;

        internal uint[] UnicodeRanges => _ulUnicodeRange;
        public string VendorID => _vendorID;
        public int SelectionFlags => _fsSelection;
        public ushort FirstCharIndex => _usFirstCharIndex;
        public ushort LastCharIndex => _usLastCharIndex;
        public short TypoAscender => _sTypoAscender;
        public short TypoDescender => _sTypoDescender;
        public short TypoLineGap => _sTypoLineGap;
        public ushort WinAscent => _usWinAscent;
        public ushort WinDescent => _usWinDescent;

        /// <summary>
        /// Indexes below 32 test _ulCodePageRange1 and all others test _ulCodePageRange2, at bit
        /// index &amp; 31; for example, 40 tests bit 8 of range 2. For version 0 tables both masks
        /// are 0, so every test returns false.
        /// </summary>
        public bool TestCodePageRange(int codePageRangeIndex) =>
            ((int)(codePageRangeIndex < 32 ? _ulCodePageRange1 : _ulCodePageRange2) & (1 << (codePageRangeIndex & 31))) != 0;
        internal uint CodePageRange1 => _ulCodePageRange1;
        internal uint CodePageRange2 => _ulCodePageRange2;

        //  fields version 2,3,4
        private short _sxHeight = -1;
        /// <summary>
        /// Like _sxHeight above, this starts at -1, so tables without version 2 fields report -1
        /// from SmallXHeight and CapHeight.
        /// </summary>
        private short _sCapHeight = -1;
        private readonly ushort _usDefaultChar;
        private readonly ushort _usBreakChar;
        private readonly ushort _usMaxContext;

        public short SmallXHeight => _sxHeight;
        public short CapHeight => _sCapHeight;
        public ushort DefaultChar => _usDefaultChar;
        public ushort BreakChar => _usBreakChar;
        public ushort MaxContext => _usMaxContext;

        //  field version 5

        private readonly ushort _usLowerOpticalPointSize;
        /// <summary>
        /// The optical point sizes stay 0 unless the version is above 4.
        /// </summary>
        private readonly ushort _usUpperOpticalPointSize;

        public ushort LowerOpticalPointSize => _usLowerOpticalPointSize;
        public ushort UpperOpticalPointSize => _usUpperOpticalPointSize;
    }

}
