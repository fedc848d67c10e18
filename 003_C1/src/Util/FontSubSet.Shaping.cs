/*
 * Reads the font's name table, checks that the tables needed for subsetting are present, answers
 * per-character coverage, width and glyph-lookup queries, and runs the first stages of text
 * shaping. Init calls the table readers in a fixed order and stops at the first one that fails;
 * the readers shown here call SetInvalid when a table is missing or unusable. Shaping stores
 * direction and format, then RecalculateGlyphs turns the text into code points held in
 * per-code-point buffers (_codePoints, _formats, _bdClasses, _cpFlags and others) that are kept
 * and reused between calls. That pipeline resolves bidi levels, break and orientation flags and
 * script data, maps code points to glyphs, applies GSUB and GPOS, and exposes the results through
 * CodePointCount, CodePoints and ClusterMap.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace C1.Util
{
    public partial class FontSubSet
    {
        #region 'name' table info
        /// <summary>
        /// Collects the name records for name IDs 1, 4 and 6 into three lists, then picks one
        /// string per ID with a fixed platform preference. IDs 4 and 1 are required: if either has
        /// no usable record the font is marked invalid and false is returned, so Init stops. ID 6
        /// is optional and leaves _baseFont2Name untouched when absent.
        /// </summary>
        private bool ReadFontNames()
        {
            // Callers treat a null stream as a missing table, so a font without a name table is
            // rejected here.
            var gls = GetFontTableStream("name");
            if (gls == null)
            {
                SetInvalid();
                return false;
            }

            var platformFN = new List<FontNameInfo>();
            var previewFN = new List<FontNameInfo>();
            var psNameFN = new List<FontNameInfo>();

            // First choice: Windows platform (3), encoding 0 or 1, language 1033 (US English).
            Predicate<FontNameInfo> predicateFN = (fni) =>
                (fni.Platform == 3 && (fni.Encoding == 1 || fni.Encoding == 0)) && (fni.Language == 1033);

            // Second choice: Macintosh platform (1), encoding 0, language 0.
            Predicate<FontNameInfo> predicateFN2 = (fni) =>
                (fni.Platform == 1 && fni.Encoding == 0 && fni.Language == 0);

            // Last resort: any Windows record with encoding 0 or 1, whatever its language.
            Predicate<FontNameInfo> predicateFN3 = (fni) => (fni.Platform == 3 && (fni.Encoding == 1 || fni.Encoding == 0));

            using (gls)
            using (var rdr = new BigEndianBinaryReader(gls))
            {
                // The table header is format, count and string-storage offset, each a big-endian
                // UInt16; every name record after it is six UInt16 fields, read in the order
                // below.
                rdr.BaseStream.Position = 2; //skip format field
                var countFN = rdr.ReadUInt16();
                var strOffsFN = rdr.ReadUInt16();
                for (var i = 0; i < countFN; i++)
                {
                    var platform = rdr.ReadUInt16();
                    var encoding = rdr.ReadUInt16();
                    var langId = rdr.ReadUInt16(); //language in Macintosh encodings (usually 0)
                    var nameId = rdr.ReadUInt16();
                    var strLen = rdr.ReadUInt16();
                    var strOffset = rdr.ReadUInt16();
                    // All six fields are read before this test so the reader ends up at the next
                    // record even when this one is skipped.
                    if (nameId != 1 && nameId != 4 && nameId != 6) continue;
                    // The string data sits at storage offset plus record offset from the start of
                    // the table stream, so the record position is saved and restored afterwards.
                    var savedPos = rdr.BaseStream.Position;
                    rdr.BaseStream.Position = strOffsFN + strOffset;
                    string s;
                    // Platforms 0 and 3, and platform 2 with encoding 1, are decoded as UTF-16
                    // big-endian; Macintosh strings always go through GetEncodingString with code
                    // 0, and any other platform tries its language id first.
                    var bPureUnicode = platform == 3;
                    var bPureUnicode2 = platform == 0;
                    var bPureUnicodeUni = platform == 2 && encoding == 1;
                    var str = rdr.ReadBytes(strLen);
                    if (bPureUnicode || bPureUnicode2 || bPureUnicodeUni)
                        s = Encoding.BigEndianUnicode.GetString(str, 0, str.Length);
                    else if (platform == 1)
                        s = GetEncodingString(0, str); //seems like encoding field for Mac fonts usually incorrect
                    else
                    {
                        // If GetEncodingString throws for the record's language id, the bytes are
                        // decoded again with 0 instead of failing the whole font.
                        try
                        {
                            s = GetEncodingString(langId, str);
                        }
                        catch (Exception)
                        {
                            s = GetEncodingString(0, str);
                        }
                    }
                    // Only the first line of the trimmed string is kept, so a name that contains
                    // CR or LF is cut at the first break; an empty string still yields one (empty)
                    // element.
                    s = s.Trim(new[] { ' ', '\0' }).Split(new[] { '\n', '\r' })[0];
                    switch (nameId)
                    {
                        case 1:
                            previewFN.Add(new FontNameInfo(platform, encoding, langId, s));
                            break;
                        case 4:
                            platformFN.Add(new FontNameInfo(platform, encoding, langId, s));
                            break;
                        case 6:
                            psNameFN.Add(new FontNameInfo(platform, encoding, langId, s));
                            break;
                    }

                    // Restores the position saved before the string seek so the next loop pass
                    // reads the next record header.
                    rdr.BaseStream.Position = savedPos;
                }
            }

            //Get file name (nameId = 4)
            var fni1 = platformFN.Find(predicateFN);
            // The three predicates are tried in order, so a US English Windows name wins over a
            // Macintosh one, and either wins over another Windows language; within one predicate
            // the first matching record in table order is taken.
            if (fni1.IsEmpty) fni1 = platformFN.Find(predicateFN2);
            if (fni1.IsEmpty) fni1 = platformFN.Find(predicateFN3);
            if (!fni1.IsEmpty) _fontFileName = fni1.Name;
            else
            {
                SetInvalid();
                return false;
            }

            //Get font family name (nameId = 1)
            fni1 = previewFN.Find(predicateFN);
            if (fni1.IsEmpty) fni1 = previewFN.Find(predicateFN2);
            if (fni1.IsEmpty) fni1 = previewFN.Find(predicateFN3);
            if (!fni1.IsEmpty) _fontFamilyName = fni1.Name;
            else
            {
                SetInvalid();
                return false;
            }

            //Get Postscript name of font (nameId = 6)
            fni1 = psNameFN.Find(predicateFN);
            if (fni1.IsEmpty) fni1 = psNameFN.Find(predicateFN2);
            if (fni1.IsEmpty) fni1 = psNameFN.Find(predicateFN3);
            if (!fni1.IsEmpty) _baseFont2Name = fni1.Name;
            return true;
        }
        #endregion

        #region 'loca' & 'glyf' tables checks
        /// <summary>
        /// Only checks that a loca table exists; the stream is disposed at once without reading its
        /// contents.
        /// </summary>
        private bool CheckLoca()
        {
            var locaStream = GetFontTableStream("loca");
            if (locaStream == null)
            {
                SetInvalid();
                return false;
            }

            locaStream.Dispose();
            return true;
        }

        /// <summary>
        /// Same presence-only check as CheckLoca, for the glyf table.
        /// </summary>
        private bool CheckGlyf()
        {
            var glyfStream = GetFontTableStream("glyf");
            if (glyfStream == null)
            {
                SetInvalid();
                return false;
            }

            glyfStream.Dispose();
            return true;
        }
        #endregion

        #region Init FontSubSet class
        /// <summary>
        /// Packs the name's characters into an int with the first character in the lowest byte, so
        /// for "name" the result is ('e' &lt;&lt; 24) | ('m' &lt;&lt; 16) | ('a' &lt;&lt; 8) | 'n'.
        /// Characters above 0xFF spill into neighbouring bytes, and with more than four characters
        /// the later characters are shifted out of the 32 bits.
        /// </summary>
        protected static int GetTableCode(string tableName)
        {
            var val = 0;
            for (var i = tableName.Length - 1; i >= 0; i--)
            {
                val <<= 8;
                val += tableName[i];
            }
            return val;
        }

        /// <summary>
        /// Each reader runs only if all earlier ones succeeded, so a failure leaves later tables
        /// unread; the result of ReadGPos is ignored because it is the last step.
        /// </summary>
        protected virtual void Init()
        {
            if (!ReadHeaders())
                return;

            if (!ReadFontNames())
                return;

            if (!ReadCMap())
                return;

            if (!ReadGSub())
                return;

            if (!CheckLoca())
                return;

            if (!CheckGlyf())
                return;

            if (!ReadKernings())
                return;

            if (!ReadGDef())
                return;

            ReadGPos();
        }

        /// <summary>
        /// Virtual so a derived class can supply table data from another source; the callers in
        /// this class treat a null result as a table that is not present.
        /// </summary>
        public virtual Stream GetFontTableStream(string name)
        {
            return FontStream.Create(this, name);
        }
        #endregion

        #region Public members
        /// <summary>
        /// The (3,1) cmap is consulted unless _isFontSpecific is set and a (1,0) cmap exists. In
        /// the (1,0) fallback, a character up to 255 is also looked up in the 0xF000 page, e.g. 'A'
        /// (0x41) is tried as 0xF041.
        /// </summary>
        public bool IsCharSupported(char ch)
        {
            if ((!_isFontSpecific || _cmap_1_0 == null) && _cmap_3_1 != null && _cmap_3_1.ContainsKey(ch))
                return true;

            if (_cmap_1_0 != null)
                if (_cmap_1_0.ContainsKey(ch))
                    return true;
                else if (_isFontSpecific && ch <= 255)
                {
                    // Only reached when ch is not found directly in _cmap_1_0, because the else
                    // binds to the inner if.
                    var ch2 = (ushort)(ch | 0xF000);
                    if (_cmap_1_0.ContainsKey(ch2))
                        return true;
                }
            return false;
        }

        /// <summary>
        /// Returns -1 when the fonts cannot be compared: either is invalid, they differ in fixed
        /// pitch, a panose array is missing, empty or of a different length, or the first panose
        /// byte differs. Otherwise it returns the sum of absolute differences of the remaining
        /// bytes, so a lower value means a closer match; e.g. {2,11,6,4} against {2,11,4,4} gives
        /// 2.
        /// </summary>
        public int GetPanoseIndex(FontSubSet fss)
        {
            if (IsInvalid || fss.IsInvalid || IsFixedPitch != fss.IsFixedPitch)
                return -1;

            if (_panose == null || fss._panose == null || _panose.Length == 0 || _panose.Length != fss._panose.Length)
                return -1;

            if (_panose[0] != fss._panose[0])
                return -1;

            var panoseIndex = 0;

            for (var i = 1; i < _panose.Length; i++)
                panoseIndex += Math.Abs(_panose[i] - fss._panose[i]);

            return panoseIndex;
        }

        /// <summary>
        /// Scales the advance width to a 1000-unit em with integer division, e.g. an advance of
        /// 1229 in a 2048-unit font gives 1229000 / 2048 = 600. Returns 0 when no advance widths
        /// are loaded.
        /// </summary>
        public int GetGlyphWidth(int glyphIndex)
        {
            if (_advanceWidths == null)
                return 0;

            return 1000 * GetAdvanceWidth(glyphIndex) / _unitsPerEm;
        }

        /// <summary>
        /// Glyph indices past _lastHMetricsIndex have no entry of their own and share the advance
        /// of the last entry; an index beyond the array is not possible there because such indices
        /// are redirected.
        /// </summary>
        internal ushort GetAdvanceWidth(int glyphIndex)
        {
            if (glyphIndex <= _lastHMetricsIndex)
                return _advanceWidths[glyphIndex];

            return _advanceWidths[_lastHMetricsIndex];
        }

        /// <summary>
        /// Vertical counterpart of GetAdvanceWidth, using _advanceHeights and _lastVMetricsIndex in
        /// the same way.
        /// </summary>
        internal ushort GetAdvanceHeight(int glyphIndex)
        {
            if (glyphIndex <= _lastVMetricsIndex)
                return _advanceHeights[glyphIndex];

            return _advanceHeights[_lastVMetricsIndex];
        }

        /// <summary>
        /// Lookup order is _cmap_ext, then the (3,1) cmap (skipped for a font-specific font that
        /// has a (1,0) cmap), then the (1,0) cmap; each later step runs only while result is still
        /// empty. The vertical flag does not change which table is used or the width computed.
        /// </summary>
        public GlyphMetrics GetMetrics(char ch, bool vertical)
        {
            ushort index;
            var result = GlyphMetrics.Empty;

            if (_cmap_ext != null && _cmap_ext.TryGetValue(ch, out index))
            {
                result = new GlyphMetrics
                {
                    Char = ch,
                    Index = (char)index,
                    Width = GetGlyphWidth(index)
                };
            }

            if (result.IsEmpty && (!_isFontSpecific || _cmap_1_0 == null) && _cmap_3_1 != null && _cmap_3_1.TryGetValue(ch, out index))
            {
                result = new GlyphMetrics
                {
                    Char = ch,
                    Index = (char)index,
                    Width = GetGlyphWidth(index)
                };
            }

            if (result.IsEmpty && _cmap_1_0 != null)
                if (_cmap_1_0.TryGetValue(ch, out index))
                {
                    result = new GlyphMetrics
                    {
                        Char = ch,
                        Index = (char)index,
                        Width = GetGlyphWidth(index)
                    };
                }
                else if (_isFontSpecific)
                {
                    // For a font-specific font, a character up to 255 is moved into the 0xF000
                    // page and a larger one keeps only its low 12 bits, e.g. 0x41 becomes 0xF041
                    // and 0xF041 becomes 0x041, so either form of a symbol character can be found.
                    ushort ch2;
                    if (ch <= 255)
                        ch2 = (ushort)(ch | 0xF000);
                    else
                        ch2 = (ushort)(ch & 0xFFF);

                    if (_cmap_1_0.TryGetValue(ch2, out index))
                    {
                        result = new GlyphMetrics
                        {
                            Char = ch,
                            Index = (char)index,
                            Width = GetGlyphWidth(index)
                        };
                    }
                }

            return result;
        }

        // Включая пробельные символы всех типов
        public int GetCountMetrics(string text)
        {
            // Each UTF-16 unit is tested on its own, so a surrogate pair counts as two separate
            // checks against the cmaps.
            var count = 0;
            for (var i = 0; i < text.Length; i++)
                if (char.IsWhiteSpace(text, i) || IsCharSupported(text[i]))
                    count++;
            return count;
        }

        // нужно определить все, кроме непечатных символов
        public bool IsSupportAllSymbols(string text)
        {
            // An empty string returns true; a single unsupported non-control character returns
            // false at once.
            for (var i = 0; i < text.Length; i++)
            {
                if (char.IsControl(text[i]))
                    continue;

                if (!IsCharSupported(text[i]))
                    return false;
            }

            return true;
        }

        // Получить первый символ для указанного глифа
        public char GetCharForGlyph(int glyphIndex)
        {
            // When the font may not be embedded or subset, the glyph index itself is returned as a
            // character.
            if (!CanEmbed) return (char)glyphIndex;
            if (!CanSubset) return (char)glyphIndex;
            // The cmap is chosen in the same preference order as IsCharSupported, falling back to
            // the (1,0) table when no (3,1) table exists.
            Dictionary<ushort, ushort> dic = null;
            if (IsFontSpecific && _cmap_1_0 != null)
                dic = _cmap_1_0;
            else if (_cmap_3_1 != null)
                dic = _cmap_3_1;
            else if (_cmap_1_0 != null)
                dic = _cmap_1_0;
            if (dic == null) return (char)glyphIndex;
            // A linear search over the whole map; when several characters share the glyph, the
            // first key in the dictionary's enumeration order is returned, and 0 means no
            // character maps to it.
            foreach (var k in dic.Keys)
                if (dic[k] == glyphIndex)
                    return (char)k;
            return (char)0;
        }
        #endregion

        #region OpenType services
        #region Public members

        /// <summary>
        /// Number of code points from the last RecalculateGlyphs run; it can be smaller than the
        /// text length because surrogate pairs count once and explicit formatting characters may be
        /// removed.
        /// </summary>
        public int CodePointCount
        {
            get { return _cpCount; }
        }

        /// <summary>
        /// The shared buffer is usually longer than CodePointCount because its capacity is rounded
        /// up; only the first CodePointCount entries belong to the current text.
        /// </summary>
        public int[] CodePoints
        {
            get { return _codePoints; }
        }

        public int UnitsPerEm
        {
            get { return _unitsPerEm; }
        }


        /// <summary>
        /// Indexed like the code point buffers; element 0 is the head of the glyph chain followed
        /// through NextGlyph. It is the same buffer on every run, so callers should not keep it
        /// across calls.
        /// </summary>
        public GlyphInfo[] ClusterMap
        {
            get { return _clusterMap; }
        }

        /// <summary>
        /// The direction and format must be set before RecalculateGlyphs because the pipeline reads
        /// _verticalDirection, _rightToLeft and _defaultFormat.
        /// </summary>
        public void Shaping(string text, bool vertical, bool rightToLeft, TextFormat format)
        {
            _verticalDirection = vertical;
            _defaultFormat = format;
            _rightToLeft = rightToLeft;
            RecalculateGlyphs(text);
        }

        /// <summary>
        /// Resets the bidi stacks and clears the previous run's formats and clusters before
        /// counting, so when the text is empty or has a broken surrogate the method returns early
        /// with an empty ClusterMap.
        /// </summary>
        public void RecalculateGlyphs(string text)
        {
            _glyphCount = 0;
            _directionalStack = new short[127];
            _bracketStack = new BracketStackItem[MaxBracketStackDepth];
            _bracketList = new List<BracketListItem>();

            if (_clusterMap != null)
            {
                var len = _clusterMap.Length;
                // _formats and _clusterMap are always allocated together with the same length, so
                // clearing _clusterMap.Length entries of _formats stays in range.
                Array.Clear(_formats, 0, len);
                Array.Clear(_clusterMap, 0, len);
            }

            _cpCount = CalculateCodePoints(text);

            if (_cpCount == 0)
                return;

            //=== steps 1 - 9 (the Bidirectional Algorithm) ===
            EnsureBuffersHaveSpace();

            // Must follow EnsureBuffersHaveSpace, which guarantees room for _cpCount entries; the
            // text has already passed the surrogate check in CalculateCodePoints.
            RetrieveCodePoints(text, _codePoints, 0);

            // Every code point starts with the default format; later steps such as
            // InitCodePointFlags read the font from these entries.
            for (var cpIndex = 0; cpIndex < _cpCount; cpIndex++)
                _formats[cpIndex] = _defaultFormat;

            InitBidiClasses();

            // Explicit resolution may remove embedding formatting characters and shrink _cpCount,
            // hence the second zero check.
            ResolveExplicitBidiLevels();

            if (_cpCount == 0) return; //parser could remove everything

            ResolveImplicitBidiLevels();

            //=== steps 10 - 18 (preparation for positioning) ===
            FillGeneralCategories();

            // Must precede ResolveAmbiguousEastAsianWidths, which only fills in the width field
            // InitCodePointFlags left undecided.
            InitCodePointFlags();

            ResolveAmbiguousEastAsianWidths(_cpFlags, _cpCount);

            InitScriptCodes();

            UpdateKnownScriptCodes();

            ResolveAmbiguousScriptCodes(_scCodes, _cpCount);

            ScriptCodesToTags();

            UpdateKnownScriptTags();

            MapCodePointsToGlyphs();

            //=== steps 19 - ? (glyph substitution) ===
            ApplyGSub();

            //=== (positioning) ===
            PrepareForGPos();

            ApplyGPos();

            // Walks the finished glyph chain starting at the first cluster; this assumes
            // _clusterMap[0] was set by the mapping and substitution steps.
            for (var gi = _clusterMap[0]; gi != null; gi = gi.NextGlyph)
                gi.SaveGlyphPlacement();
        }
        #endregion

        #region Preprocessing
        /// <summary>
        /// Returns the number of code points, counting a valid surrogate pair once, e.g. "a"
        /// followed by a pair gives 2. Returns 0 for null or empty text and also for malformed
        /// UTF-16: a high surrogate at the end or not followed by a low one, or a low surrogate on
        /// its own.
        /// </summary>
        internal static int CalculateCodePoints(string text)
        {
            var len = 0;
            if (text != null)
                len = text.Length;

            if (len == 0)
                return 0;

            var cpCount = 0;

            for (var i = 0; i < len; i++)
            {
                var ch = text[i];
                if (ch < 0xD800)
                { //high side of first surrogate
                    cpCount++;
                }
                else if (ch <= 0xDBFF)
                {
                    i++;
                    if (i < len && text[i] >= 0xDC00 && text[i] <= 0xDFFF)
                        cpCount++;
                    else
                        return 0;
                }
                else if (ch > 0xDFFF)
                { //low side of first surrogate
                    cpCount++;
                }
                else
                { //ch >= 0xDC00 && ch <= 0xDFFF
                    return 0;
                }
            }

            return cpCount;
        }

        /// <summary>
        /// Decodes UTF-16 into code points starting at codePoints[index]. It reads text[i + 1]
        /// without a bounds check, so the text must already have passed CalculateCodePoints and the
        /// array must hold that many entries.
        /// </summary>
        internal static void RetrieveCodePoints(string text, int[] codePoints, int index)
        {
            var len = text.Length;
            for (var i = 0; i < len; i++)
            {
                var ch = text[i];
                if (ch < 0xD800 || ch > 0xDBFF)
                { //high side of first surrogate
                    codePoints[index] = ch;
                }
                else
                {
                    // Folds the two units into one value: 0x35FDC00 equals (0xD800 << 10) + 0xDC00
                    // - 0x10000. For 0xD83D, 0xDE00: 0x360F400 + 0xDE00 - 0x35FDC00 = 0x1F600.
                    codePoints[index] = (ch << 10) + text[i + 1] - 0x35FDC00;
                    i++;
                }
                index++;
            }
        }

        /// <summary>
        /// True for U+FE00..U+FE0F, U+E0100..U+E01EF and U+180B..U+180D; anything from U+FE10 up to
        /// U+E00FF fails the upper-bound test.
        /// </summary>
        internal static bool IsVariationSelector(int code)
        {
            if (code >= 0xFE00)
            {
                if (code >= 0xE0100)
                    return code <= 0xE01EF;

                return code <= 0xFE0F;
            }

            return code >= 0x180B && code <= 0x180D;
        }

        /// <summary>
        /// The buffers only grow, and the decision rests on _codePoints alone, so every
        /// per-code-point array is reallocated together to keep their lengths equal. A reallocation
        /// discards their old contents, which is harmless because each run refills them from index
        /// 0.
        /// </summary>
        void EnsureBuffersHaveSpace()
        {
            var cpBuffer = _codePoints;
            var neededLength = _cpCount;

            if (cpBuffer == null || cpBuffer.Length < neededLength)
            {
                neededLength = RoundCapacityUp(neededLength);

                _codePoints = new int[neededLength];
                _formats = new TextFormat[neededLength];

                _bdClasses = new BidiClass[neededLength];
                _bdLevels = new byte[neededLength];

                // _isolatingSequences and _activeSequence are bit sets with one bit per code point
                // packed into 32-bit words.
                var bitsLength = GetBitsLength(neededLength);
                _isolatingSequences = new uint[bitsLength];
                _activeSequence = new uint[bitsLength];

                _gCats = new GeneralCategory[neededLength];
                _cpFlags = new CodePointFlags[neededLength];
                _lbClasses = new byte[neededLength];
                _scCodes = new ScriptCode[neededLength];
                _scExts = new ScriptExtension[neededLength];
                _scTags = new ScriptTag[neededLength];
                _clusterMap = new GlyphInfo[neededLength];
            }
        }

        /// <summary>
        /// Values below 32 become 32, values from 32 up to 16383 round up to the next power of two,
        /// and 16384 or more are returned unchanged. Example: 100 becomes 99, the shifts set every
        /// lower bit to give 127, and adding 1 gives 128; an exact power such as 64 stays 64.
        /// </summary>
        internal static int RoundCapacityUp(int requiredCapacity)
        {
            if (requiredCapacity < 32)
                requiredCapacity = 32;
            else if (requiredCapacity < 16384)
            {
                // Shifts of up to 8 bits are enough because values in this branch fit in 14 bits.
                requiredCapacity -= 1;
                requiredCapacity |= requiredCapacity >> 1;
                requiredCapacity |= requiredCapacity >> 2;
                requiredCapacity |= requiredCapacity >> 4;
                requiredCapacity |= requiredCapacity >> 8;
                requiredCapacity += 1;
            }

            return requiredCapacity;
        }

        /// <summary>
        /// Number of 32-bit words needed for one bit per element, i.e. the ceiling of elementCount
        /// / 32: 32 gives 1 and 33 gives 2.
        /// </summary>
        internal static int GetBitsLength(int elementCount)
        {
            if (elementCount <= 0)
                return 0;

            return ((elementCount - 1) >> 5) + 1;
        }
        #endregion

        #region Step 10 (LB1. Resolving General Category)
        void FillGeneralCategories()
        {
            var cpCount = _cpCount;
            var cps = _codePoints;
            var gCats = _gCats;

            for (var i = 0; i < cpCount; i++)
                gCats[i] = UCDTables.GetGeneralCategory(cps[i]);
        }
        #endregion

        #region Step 11 (LB1-LB2.1. Determining Line Breaking Hints)
        /// <summary>
        /// Sets the per-code-point flags from left to right: each code point starts as a grapheme
        /// and word start with its width and whitespace bits. Word-boundary rules then clear
        /// OptionalLineBreakAfter on the current code point when the boundary between it and the
        /// previous one is not allowed. Grapheme rules clear GraphemeStart when the current code
        /// point continues the previous cluster. Requires _cpCount of at least 1, because element 0
        /// is read unconditionally.
        /// </summary>
        void InitCodePointFlags()
        {
            var cpFlags = _cpFlags;
            var cps = _codePoints;
            var formats = _formats;
            var cpCount = _cpCount;

            var cp = cps[0];
            // Counts the immediately preceding regional indicators; an odd count means the current
            // indicator completes a pair. For three in a row, the second joins the first (count 1)
            // and the third starts anew (count 2).
            var twoCRICount = 0;

            var grBreakCurrent = UCDTables.GetGraphemeBreak(cp);
            var wordBreakCurrent = UCDTables.GetWordBreak(cp);
            var wordBreakPE = WordBreak.Other;

            var verticalDirection = _verticalDirection;
            var eBase = false;
            var cpi = InitCPI(cp);

            UCDTables.IsInlineObject(cp);

            // In vertical text, a font flagged GdiVerticalFont takes orientation from the Unicode
            // vertical orientation property; any other font makes every cluster sideways.
            if (verticalDirection)
            {
                var currentFormat = formats[0];

                if (currentFormat.Font.GdiVerticalFont)
                {
                    cpi |= GetVerticalOrientationFlags(cp);
                }
                else
                    cpi |= CodePointFlags.Sideways;
            }

            cpFlags[0] = cpi;

            for (var cpIndex = 1; cpIndex < cpCount; cpIndex++)
            {
                cp = cps[cpIndex];
                var grBreakP = grBreakCurrent;
                grBreakCurrent = UCDTables.GetGraphemeBreak(cp);
                var wordBreakPP = wordBreakPE;
                wordBreakPE = wordBreakCurrent;
                wordBreakCurrent = UCDTables.GetWordBreak(cp);
                var wordBreakN = WordBreak.Other;

                // Looks ahead to the next code point that is not Extend, Format or ZWJ, for the
                // rules that need the following character (WB6, WB7b, WB12); at the end of the
                // text it stays Other.
                for (var j = cpIndex + 1; j < cpCount; j++)
                {
                    wordBreakN = UCDTables.GetWordBreak(cps[j]);
                    if (!IsIgnorableWB(wordBreakN))
                        break;
                }

                cpi = InitCPI(cp);

                if (grBreakP == GraphemeBreak.Regional_Indicator)
                    twoCRICount++;
                else
                    twoCRICount = 0;

                //WB3: CR × LF
                if (wordBreakPE == WordBreak.CR && wordBreakCurrent == WordBreak.LF)
                    cpi &= ~CodePointFlags.OptionalLineBreakAfter;
                //WB3a, WB3b: break before and after newlines
                else if (!IsNewlineWB(wordBreakPE)
                         && !IsNewlineWB(wordBreakCurrent))
                {
                    //WB3c: ZWJ × (Glue_After_Zwj | E_Base_GAZ)
                    if (wordBreakPE == WordBreak.ZWJ
                        && (wordBreakCurrent == WordBreak.Glue_After_Zwj
                            || wordBreakCurrent == WordBreak.E_Base_GAZ))
                    {
                        cpi &= ~CodePointFlags.OptionalLineBreakAfter;
                    }
                    else if (IsIgnorableWB(wordBreakCurrent))
                    {
                        //WB4: treat as PE
                        cpi &= ~CodePointFlags.OptionalLineBreakAfter;
                        // Merges the ignorable character into the one before it: the current value
                        // becomes the previous base class, so in "a" + combining mark + "b" the
                        // next pass still sees ALetter before "b" and WB5 keeps them together.
                        wordBreakCurrent = wordBreakPE;
                        wordBreakPE = wordBreakPP;
                    }
                    else
                    {
                        //WB5: AHLetter × AHLetter
                        //WB6: AHLetter × (MidLetter | MidNumLetQ) AHLetter
                        //WB9: AHLetter × Numeric
                        if (IsAHLetter(wordBreakPE)
                            && (IsAHLetter(wordBreakCurrent)
                                || wordBreakCurrent == WordBreak.Numeric
                                || (wordBreakCurrent == WordBreak.MidLetter
                                    || IsMidNumLetQ(wordBreakCurrent))
                                && IsAHLetter(wordBreakN)))
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB7: AHLetter ((MidLetter | MidNumLetQ) × AHLetter)
                        if (IsAHLetter(wordBreakPP)
                            && (wordBreakPE == WordBreak.MidLetter
                                || IsMidNumLetQ(wordBreakPE))
                            && IsAHLetter(wordBreakCurrent))
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB7a: Hebrew_Letter × Single_Quote
                        //WB7b: Hebrew_Letter × '"' Hebrew_Letter
                        if (wordBreakPE == WordBreak.Hebrew_Letter
                            && (wordBreakCurrent == WordBreak.Single_Quote
                                || wordBreakCurrent == WordBreak.Double_Quote
                                   && wordBreakN == WordBreak.Hebrew_Letter))
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB7c: Hebrew_Letter '"' × Hebrew_Letter
                        if (wordBreakPP == WordBreak.Hebrew_Letter
                            && wordBreakPE == WordBreak.Double_Quote
                            && wordBreakCurrent == WordBreak.Hebrew_Letter)
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB8: Numeric × Numeric
                        //WB10: Numeric × AHLetter
                        //WB12: Numeric × (MidNum | MidNumLetQ) Numeric
                        if (wordBreakPE == WordBreak.Numeric
                            && (wordBreakCurrent == WordBreak.Numeric
                                || IsAHLetter(wordBreakCurrent)
                                || (wordBreakCurrent == WordBreak.MidNum
                                    || IsMidNumLetQ(wordBreakCurrent))
                                && wordBreakN == WordBreak.Numeric))
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB11: Numeric (MidNum | MidNumLetQ) × Numeric
                        if (wordBreakPP == WordBreak.Numeric
                            && (wordBreakPE == WordBreak.MidNum
                                || IsMidNumLetQ(wordBreakPE))
                            && wordBreakCurrent == WordBreak.Numeric)
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB13: Katakana × Katakana
                        if (wordBreakPE == WordBreak.Katakana
                            && wordBreakCurrent == WordBreak.Katakana)
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB13a: (AHLetter | Numeric | Katakana | ExtendNumLet) × ExtendNumLet
                        if (wordBreakCurrent == WordBreak.ExtendNumLet
                            && (IsAHLetter(wordBreakPE)
                                || wordBreakPE == WordBreak.Numeric
                                || wordBreakPE == WordBreak.Katakana
                                || wordBreakPE == WordBreak.ExtendNumLet))
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB13b: ExtendNumLet × (AHLetter | Numeric | Katakana)
                        if (wordBreakPE == WordBreak.ExtendNumLet
                            && (IsAHLetter(wordBreakCurrent)
                                || wordBreakCurrent == WordBreak.Numeric
                                || wordBreakCurrent == WordBreak.Katakana))
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB14: (E_Base | E_Base_GAZ) × E_Modifier
                        if (wordBreakCurrent == WordBreak.E_Modifier
                            && (wordBreakPE == WordBreak.E_Base
                                || wordBreakPE == WordBreak.E_Base_GAZ))
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;

                        //WB15, WB16
                        if ((twoCRICount & 1) != 0
                            && wordBreakCurrent == WordBreak.Regional_Indicator)
                            cpi &= ~CodePointFlags.OptionalLineBreakAfter;
                    }
                }

                //GB9, GB9a
                if (grBreakP == GraphemeBreak.E_Base || grBreakP == GraphemeBreak.E_Base_GAZ)
                    eBase = true;
                else if (grBreakP != GraphemeBreak.Extend)
                    eBase = false;

                // True when the current code point continues the grapheme cluster of the previous
                // one.
                bool extendPrevious;

                //GB3: CR × LF
                if (grBreakP == GraphemeBreak.CR && grBreakCurrent == GraphemeBreak.LF)
                    extendPrevious = true;
                //GB4, GB5
                else if (grBreakP == GraphemeBreak.CR
                         || grBreakP == GraphemeBreak.LF
                         || grBreakP == GraphemeBreak.Control
                         || grBreakCurrent == GraphemeBreak.CR
                         || grBreakCurrent == GraphemeBreak.LF
                         || grBreakCurrent == GraphemeBreak.Control)
                    extendPrevious = false;
                else
                    extendPrevious =
                        //GB6 (L × (L | V | LV | LVT))
                        (grBreakP == GraphemeBreak.L
                         && (grBreakCurrent == GraphemeBreak.L
                             || grBreakCurrent == GraphemeBreak.V
                             || grBreakCurrent == GraphemeBreak.LV
                             || grBreakCurrent == GraphemeBreak.LVT))
                        //GB7 ((LV | V) × (V | T))
                        || ((grBreakP == GraphemeBreak.LV
                             || grBreakP == GraphemeBreak.V)
                            && (grBreakCurrent == GraphemeBreak.V
                                || grBreakCurrent == GraphemeBreak.T))
                        //GB8 ((LVT | T) × T)
                        || ((grBreakP == GraphemeBreak.LVT
                             || grBreakP == GraphemeBreak.T)
                            && grBreakCurrent == GraphemeBreak.T)
                        //GB9 (× (Extend | ZWJ))
                        || grBreakCurrent == GraphemeBreak.Extend
                        || grBreakCurrent == GraphemeBreak.ZWJ
                        //GB9a (× SpacingMark)
                        || grBreakCurrent == GraphemeBreak.SpacingMark
                        //GB9b (Prepend ×)
                        || grBreakP == GraphemeBreak.Prepend
                        //GB10
                        || (eBase
                            && grBreakCurrent == GraphemeBreak.E_Modifier)
                        //GB11
                        || (grBreakP == GraphemeBreak.ZWJ
                            && (grBreakCurrent == GraphemeBreak.Glue_After_Zwj ||
                                grBreakCurrent == GraphemeBreak.E_Base_GAZ))
                        || ((twoCRICount & 1) != 0
                            && grBreakCurrent == GraphemeBreak.Regional_Indicator);

                if (extendPrevious)
                {
                    cpi &= ~CodePointFlags.GraphemeStart;

                    // A code point that continues a cluster copies the previous code point's
                    // SidewaysIfNotTransformed bit, so all parts of a cluster share that
                    // orientation.
                    if (verticalDirection)
                        cpi |= cpFlags[cpIndex - 1] & CodePointFlags.SidewaysIfNotTransformed;
                }
                else if (verticalDirection)
                {
                    var currentFormat = formats[cpIndex];

                    if (currentFormat.Font.GdiVerticalFont)
                    {
                        cpi |= GetVerticalOrientationFlags(cp);
                    }
                    else
                        cpi |= CodePointFlags.Sideways;
                }

                cpFlags[cpIndex] = cpi;
            }
        }

        /// <summary>
        /// Classes that force a word boundary on both sides (WB3a, WB3b).
        /// </summary>
        static bool IsNewlineWB(WordBreak wb)
        {
            return wb == WordBreak.Newline || wb == WordBreak.CR || wb == WordBreak.LF;
        }

        /// <summary>
        /// Classes that attach to the preceding character under WB4.
        /// </summary>
        static bool IsIgnorableWB(WordBreak wb)
        {
            return wb == WordBreak.Extend || wb == WordBreak.Format || wb == WordBreak.ZWJ;
        }

        static bool IsAHLetter(WordBreak wb)
        {
            return wb == WordBreak.ALetter || wb == WordBreak.Hebrew_Letter;
        }

        static bool IsMidNumLetQ(WordBreak wb)
        {
            return wb == WordBreak.MidNumLet || wb == WordBreak.Single_Quote;
        }

        /// <summary>
        /// Ambiguous East Asian width (A) sets none of the width bits;
        /// ResolveAmbiguousEastAsianWidths fills them in later.
        /// </summary>
        static CodePointFlags InitCPI(int cp)
        {
            var result = CodePointFlags.GraphemeStart | CodePointFlags.WordStart;

            switch (UCDTables.GetEastAsianWidth(cp))
            {
                case EastAsianWidth.N:
                    result |= CodePointFlags.NeutralWidth;
                    break;
                case EastAsianWidth.W:
                case EastAsianWidth.F:
                    result |= CodePointFlags.Wide;
                    break;
                case EastAsianWidth.Na:
                case EastAsianWidth.H:
                    result |= CodePointFlags.Narrow;
                    break;
            }

            if (UCDTables.IsWhitespace(cp))
                result |= CodePointFlags.Whitespace;

            if (UCDTables.IsTabulation(cp))
                result |= CodePointFlags.Tabulation;

            if (UCDTables.IsSoftHyphen(cp))
                result |= CodePointFlags.SoftHyphen;

            return result;
        }

        /// <summary>
        /// R maps to Sideways and Tr to SidewaysIfNotTransformed; any other orientation stays
        /// upright with no flag.
        /// </summary>
        static CodePointFlags GetVerticalOrientationFlags(int cp)
        {
            var vo = UCDTables.GetVerticalOrientation(cp);

            if (vo == VerticalOrientation.R)
                return CodePointFlags.Sideways;

            if (vo == VerticalOrientation.Tr)
                return CodePointFlags.SidewaysIfNotTransformed;

            return CodePointFlags.None;
        }
        #endregion

        #region Step 12 (LB2.2, LB2.16, LB2.17 : Resolving Hard-Wrapping Hints)
        /// <summary>
        /// The NeutralWidth mask is used as the whole width field, and None there marks an
        /// ambiguous width. An ambiguous code point takes the width of the nearest earlier code
        /// point that is not Wide, or Wide if all earlier ones are Wide. When that earlier value is
        /// neutral, or there is none, it looks ahead for the first Narrow or neutral code point
        /// instead. Examples: [Wide, A] gives Wide, [Narrow, Wide, A] gives Narrow, and [A, Narrow]
        /// at the start gives Narrow.
        /// </summary>
        protected virtual void ResolveAmbiguousEastAsianWidths(CodePointFlags[] cpFlags, int length)
        {
            for (var i = 0; i < length; i++)
            {
                var ccpFlags = cpFlags[i] & CodePointFlags.NeutralWidth;

                if (ccpFlags == CodePointFlags.None)
                {
                    var j = i - 1;
                    ccpFlags = CodePointFlags.NeutralWidth;

                    // Earlier entries are already resolved because the outer loop runs forward and
                    // writes its result back in place, so this scan never meets None.
                    for (; j >= 0; j--)
                    {
                        ccpFlags = cpFlags[j] & CodePointFlags.NeutralWidth;
                        if (ccpFlags != CodePointFlags.Wide)
                            break;
                    }

                    if (ccpFlags == CodePointFlags.NeutralWidth)
                    {
                        j = i + 1;

                        for (; j < length; j++)
                        {
                            var cpFlg = cpFlags[j] & CodePointFlags.NeutralWidth;

                            switch (cpFlg)
                            {
                                case CodePointFlags.None:
                                case CodePointFlags.Wide:
                                    continue;
                            }

                            ccpFlags = cpFlg;
                            break;
                        }
                    }

                    cpFlags[i] |= ccpFlags;
                }
            }
        }
        #endregion

        #region Steps 13-18 (BiDi Algorithm)
        #region Step 2: Resolving The paragraph Levels
        /// <summary>
        /// One bidi class per code point, the input to the explicit-level step.
        /// </summary>
        void InitBidiClasses()
        {
            var bidiClasses = _bdClasses;
            var cps = _codePoints;
            var cpEnd = _cpCount;

            for (var i = 0; i < cpEnd; i++)
                bidiClasses[i] = UCDTables.GetBidiClass(cps[i]);
        }
        #endregion

        #region Step 3: Resolving explicit levels
        /// <summary>
        /// Splits the text at paragraph separators (class B). Each paragraph gets the cheap
        /// QuickCheckRTL pass and only needs full resolution if that pass finds mixed or explicit
        /// direction. The separator itself gets the base level, 0 for left-to-right and 1 for
        /// right-to-left. Embedding formatting is removed only after every paragraph is processed,
        /// which may lower _cpCount.
        /// </summary>
        void ResolveExplicitBidiLevels()
        {
            var bidiClasses = _bdClasses;

            var cpIndex = 0;
            var startIndex = 0;
            var paraLevel = !_rightToLeft ? (byte)0 : (byte)1;

            for (; cpIndex < _cpCount; cpIndex++)
                if (bidiClasses[cpIndex] == BidiClass.B)
                {
                    if (QuickCheckRTL(startIndex, cpIndex))
                        ResolveParagraphLevels(startIndex, cpIndex);

                    _bdLevels[cpIndex] = paraLevel;
                    startIndex = cpIndex + 1;
                }

            // Handles the text after the last separator; if the text ends with a separator this
            // range is empty and QuickCheckRTL returns false.
            if (QuickCheckRTL(startIndex, cpIndex))
                ResolveParagraphLevels(startIndex, cpIndex);

            RemoveEmbeddingFormatting();
        }

        /// <returns>true if the paragraph needs a full resolution of its levels</returns>
        private bool QuickCheckRTL(int startIndex, int logicalEndIndex)
        {
            var bidiClasses = _bdClasses;
            var bidiLevels = _bdLevels;

            // For a left-to-right base, any right-to-left strong class or any isolate or embedding
            // initiator other than LRE and LRO requires full resolution. Otherwise each code point
            // becomes L at level 0, except BN, LRE, LRO and PDF, which keep their class so they
            // can be removed later.
            if (!_rightToLeft)
            {
                for (var i = startIndex; i < logicalEndIndex; i++)
                {
                    var bc = bidiClasses[i];

                    switch (bc)
                    {
                        case BidiClass.AL:
                        case BidiClass.FSI:
                        case BidiClass.LRI:
                        case BidiClass.R:
                        case BidiClass.RLE:
                        case BidiClass.RLI:
                        case BidiClass.RLO:
                            return true;
                    }
                }

                for (var i = startIndex; i < logicalEndIndex; i++)
                {
                    var bc = bidiClasses[i];

                    if (bc == BidiClass.BN
                        || bc == BidiClass.LRE
                        || bc == BidiClass.LRO
                        || bc == BidiClass.PDF)
                        continue;

                    bidiClasses[i] = BidiClass.L;
                    bidiLevels[i] = 0;
                }
            }
            else
            {
                // Mirror case for a right-to-left base: left-to-right strong classes, numbers and
                // the listed initiators require full resolution. Otherwise each code point becomes
                // R at level 1, except BN, RLE, RLO and PDF.
                for (var i = startIndex; i < logicalEndIndex; i++)
                {
                    var bc = bidiClasses[i];

                    switch (bc)
                    {
                        case BidiClass.AN:
                        case BidiClass.EN:
                        case BidiClass.FSI:
                        case BidiClass.L:
                        case BidiClass.LRE:
                        case BidiClass.LRI:
                        case BidiClass.LRO:
                        case BidiClass.RLI:
                            return true;
                    }
                }

                for (var i = startIndex; i < logicalEndIndex; i++)
                {
                    var bc = bidiClasses[i];

                    if (bc == BidiClass.BN
                        || bc == BidiClass.RLE
                        || bc == BidiClass.RLO
                        || bc == BidiClass.PDF)
                        continue;

                    bidiClasses[i] = BidiClass.R;
                    bidiLevels[i] = 1;
                }
            }

            return false;
        }
        #endregion
        #endregion
        #endregion
    }
}
