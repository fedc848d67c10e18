/*
 * Parses a font's 'name' table from raw bytes into name records and, for format 1, language-tag
 * strings. Both constructors store the table length and then call InitData. InitData checks the
 * header, the record array and every string span against that length with CheckRange before
 * reading, and throws FormatException on any overrun. Each 12-byte record goes to NameRecord
 * together with a pointer to the string storage, and NameRecord decodes its text according to its
 * platform. LangTags stays null unless the format is 1.
 */
using System;
using System.Text;

namespace GrapeCity.Documents.Text
{
    class NamingTable : BinaryTable
    {
        public class NameRecord
        {
            private readonly ushort _platformID;
            private readonly ushort _encodingID;
            private readonly ushort _languageID;
            private readonly ushort _nameID;
            private readonly string _text;

            /// <summary>
            /// Reads one 12-byte record at p: four big-endian IDs, then the byte length at +8 and
            /// the offset at +10. stg points at the table's string storage, and InitData has
            /// already checked that offset plus length lies inside the table.
            /// </summary>
            internal unsafe NameRecord(byte* p, byte* stg)
            {
                _platformID = BE.ReadUSHORT(p);
                _encodingID = BE.ReadUSHORT(p + 2);
                _languageID = BE.ReadUSHORT(p + 4);
                _nameID = BE.ReadUSHORT(p + 6);
                int byteCount = BE.ReadUSHORT_Int(p + 8);
                int offset = BE.ReadUSHORT_Int(p + 10);
                stg += offset;
                //  offsets relative to start of string storage.
                switch (_platformID)
                {
                    case 0:     //  Unicode
                    case 3:     //  Windows
                        _text = Utf16BE.GetString(stg, byteCount);
                        break;
                    case 1:     //  Macintosh
                        // Macintosh text is widened byte by byte, so each byte becomes the char
                        // with the same code; for example, 0x41 gives 'A'.
                        var str = new StringBuilder(byteCount);
                        for (int i = 0; i < byteCount; i++)
                        {
                            str.Append((char)stg[i]);
                        }
                        _text = str.ToString();
                        break;
                    case 2:     //  ISO
                        // ISO records with encoding 1 are decoded as UTF-16BE, like platforms 0
                        // and 3; any other ISO encoding takes the byte-per-char path.
                        if (_encodingID != 1)
                        {
                            goto case 1;
                        }
                        goto case 0;
                    // Records on unknown platforms get an empty string rather than an exception.
                    default:
                        _text = string.Empty;
                        break;
                }
            }

            public int PlatformID => _platformID;
            public int EncodingID => _encodingID;
            public int LanguageID => _languageID;
            public int NameID => _nameID;
            public string Text => _text;
        }

        private NameRecord[] _nameRecords;
        private string[] _langTags;
        private readonly int _tableLength;

        internal unsafe NamingTable(byte* p, int length)
            : base(p, length, TableTag.name)
        {
            _tableLength = length;
            InitData(p);
        }

        internal unsafe NamingTable(byte[] bytes)
            : base(bytes, TableTag.name)
        {
            _tableLength = bytes.Length;
            fixed (byte* p = bytes)
            {
                InitData(p);
            }
        }

        /// <summary>
        /// Throws unless [start, start + size) fits inside [0, length). Comparing start with length
        /// - size avoids computing start + size; for example, with length 100, start 90 and size
        /// 12, 90 &gt; 88, so it throws.
        /// </summary>
        private static void CheckRange(int start, int size, int length)
        {
            if (start < 0 || size < 0 || start > length - size)
            {
                throw new FormatException("Invalid 'name' table.");
            }
        }

        /// <summary>
        /// Big-endian UTF-16 decoder shared by the name strings and the language tags.
        /// </summary>
        static readonly UnicodeEncoding Utf16BE = new UnicodeEncoding(true, true);

        public NameRecord[] NameRecords => _nameRecords;
        public string[] LangTags => _langTags;

        private unsafe void InitData(byte* p)
        {
            int length = _tableLength;
            // The 6-byte header holds the format, the record count and the string-storage offset,
            // each a big-endian ushort.
            CheckRange(0, 6, length);
            int format = BE.ReadUSHORT_Int(p);
            int count = BE.ReadUSHORT_Int(p + 2);
            int stringOffset = BE.ReadUSHORT_Int(p + 4);
            // All records are bounds-checked at once before the loop; for example, 3 records need
            // bytes 6 through 41.
            CheckRange(6, count * 12, length);
            byte* pNR = p + 6;
            byte* stg = p + stringOffset;
            _nameRecords = new NameRecord[count];
            for (int i = 0; i < count; i++)
            {
                // Each string span (storage offset plus record offset, with the record's length)
                // is checked before NameRecord reads it.
                CheckRange(stringOffset + BE.ReadUSHORT_Int(pNR + 10), BE.ReadUSHORT_Int(pNR + 8), length);
                _nameRecords[i] = new NameRecord(pNR, stg);
                pNR += 12;
            }
            if (format == 1)
            {
                //  fields after nameRecords.
                int pos = 6 + _nameRecords.Length * 12;
                CheckRange(pos, 2, length);
                count = BE.ReadUSHORT_Int(pNR);
                CheckRange(pos + 2, count * 4, length);
                _langTags = new string[count];
                pNR += 2;
                for (int i = 0; i < count; i++)
                {
                    int byteCount = BE.ReadUSHORT_Int(pNR);
                    int offset = BE.ReadUSHORT_Int(pNR + 2);
                    CheckRange(stringOffset + offset, byteCount, length);
                    _langTags[i] = Utf16BE.GetString(stg + offset, byteCount);
                    pNR += 4;
                }
            }
        }
    }

}
