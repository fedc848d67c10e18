using System;
using System.IO;

namespace C1.Util
{
    /// <summary>
    /// Unicode character properties that shaping and the bidi algorithm read. The values come from
    /// the embedded resource UCDTables.bin (made from the Unicode 15.0 character database): one
    /// <see cref="UCDLookup"/> per property in the order of the fields below, each holding the
    /// code point ranges whose value is not the property's default, then the script codes and the
    /// script extension sets that the script lookups number.
    /// </summary>
    internal static class UCDTables
    {
        private static readonly UCDLookup _bidiClasses, _generalCategories, _graphemeBreaks, _wordBreaks,
            _eastAsianWidths, _verticalOrientations, _joiningTypes, _scripts, _scriptExtensions, _mirrorings, _brackets;
        private static readonly ScriptCode[] _scriptCodes;
        private static readonly ScriptCode[][] _extensionSets;

        static UCDTables()
        {
            using (var stream = typeof(UCDTables).Assembly.GetManifestResourceStream("C1.Util.UCDTables.bin"))
            {
                _bidiClasses = new UCDLookup(stream);
                _generalCategories = new UCDLookup(stream);
                _graphemeBreaks = new UCDLookup(stream);
                _wordBreaks = new UCDLookup(stream);
                _eastAsianWidths = new UCDLookup(stream);
                _verticalOrientations = new UCDLookup(stream);
                _joiningTypes = new UCDLookup(stream);
                _scripts = new UCDLookup(stream);
                _scriptExtensions = new UCDLookup(stream);
                _mirrorings = new UCDLookup(stream);
                _brackets = new UCDLookup(stream);
                _scriptCodes = ReadScriptCodes(stream, ReadUInt16(stream));
                _extensionSets = new ScriptCode[ReadUInt16(stream)][];
                for (int i = 0; i < _extensionSets.Length; i++)
                    _extensionSets[i] = ReadScriptCodes(stream, stream.ReadByte());
            }
        }

        public static BidiClass GetBidiClass(int cp) { return (BidiClass)GetValue(_bidiClasses, cp, (byte)BidiClass.L); }
        public static GeneralCategory GetGeneralCategory(int cp) { return (GeneralCategory)GetValue(_generalCategories, cp, (byte)GeneralCategory.Cn); }
        public static GraphemeBreak GetGraphemeBreak(int cp) { return (GraphemeBreak)GetValue(_graphemeBreaks, cp, (byte)GraphemeBreak.Other); }
        public static WordBreak GetWordBreak(int cp) { return (WordBreak)GetValue(_wordBreaks, cp, (byte)WordBreak.Other); }
        public static EastAsianWidth GetEastAsianWidth(int cp) { return (EastAsianWidth)GetValue(_eastAsianWidths, cp, (byte)EastAsianWidth.N); }
        public static VerticalOrientation GetVerticalOrientation(int cp) { return (VerticalOrientation)GetValue(_verticalOrientations, cp, (byte)VerticalOrientation.R); }
        public static JoiningType GetJoiningType(int cp) { return (JoiningType)GetValue(_joiningTypes, cp, (byte)JoiningType.U); }
        public static ScriptExtension GetScriptExtension(int cp) { return (ScriptExtension)GetValue(_scriptExtensions, cp, 0); }

        public static ScriptCode GetScriptCode(int cp)
        {
            int index = _scripts.IndexOf(cp);
            return index < 0 ? ScriptCode.Unknown : _scriptCodes[_scripts.GetValue(index, cp)];
        }

        /// <summary>
        /// The scripts of a Script_Extensions set, or null for none.
        /// </summary>
        public static ScriptCode[] ExtensionToScriptCodes(ScriptExtension extension)
        {
            return extension == ScriptExtension.None ? null : _extensionSets[(int)extension - 1];
        }

        /// <summary>
        /// The Bidi_Mirroring_Glyph of the code point, or 0.
        /// </summary>
        public static int GetMirroringCodePoint(int cp)
        {
            int index = _mirrorings.IndexOf(cp);
            if (index < 0)
                return 0;
            var interval = _mirrorings.Intervals[index];
            return cp + (short)((interval.Value << 8) | interval.Value2);
        }

        /// <summary>
        /// Bidi_Paired_Bracket: for an opening bracket its closing partner, for a closing bracket the
        /// negated opening partner, else 0.
        /// </summary>
        public static int GetPairedBracket(int cp)
        {
            int index = _brackets.IndexOf(cp);
            if (index < 0)
                return 0;
            var interval = _brackets.Intervals[index];
            int partner = cp + (sbyte)interval.Value2;
            return interval.Value == 1 ? partner : -partner;
        }

        /// <summary>
        /// The canonically equivalent bracket (U+2329/U+232A and U+3008/U+3009), else the code point.
        /// </summary>
        public static int GetCanonicalBracketEquivalent(int cp)
        {
            switch (cp)
            {
                case 0x2329: return 0x3008;
                case 0x232A: return 0x3009;
                case 0x3008: return 0x2329;
                case 0x3009: return 0x232A;
            }
            return cp;
        }

        public static bool IsNSM(int cp)
        {
            return GetBidiClass(cp) == BidiClass.NSM;
        }

        /// <summary>
        /// Bidi_Control: the marks, embeddings, overrides and isolates.
        /// </summary>
        public static bool IsBidiFormattingCharacter(int cp)
        {
            return cp == 0x061C || cp == 0x200E || cp == 0x200F || (cp >= 0x202A && cp <= 0x202E) || (cp >= 0x2066 && cp <= 0x2069);
        }

        /// <summary>
        /// White_Space.
        /// </summary>
        public static bool IsWhitespace(int cp)
        {
            return (cp >= 0x09 && cp <= 0x0D) || cp == 0x20 || cp == 0x85 || cp == 0xA0 || cp == 0x1680
                || (cp >= 0x2000 && cp <= 0x200A) || cp == 0x2028 || cp == 0x2029 || cp == 0x202F || cp == 0x205F || cp == 0x3000;
        }

        public static bool IsTabulation(int cp)
        {
            return cp == 0x09;
        }

        public static bool IsSoftHyphen(int cp)
        {
            return cp == 0xAD;
        }

        /// <summary>
        /// The object replacement character stands for an inline object.
        /// </summary>
        public static bool IsInlineObject(int cp)
        {
            return cp == 0xFFFC;
        }

        private static byte GetValue(UCDLookup lookup, int cp, byte defaultValue)
        {
            int index = lookup.IndexOf(cp);
            return index < 0 ? defaultValue : lookup.GetValue(index, cp);
        }

        private static int ReadUInt16(Stream stream)
        {
            return (stream.ReadByte() << 8) | stream.ReadByte();
        }

        private static ScriptCode[] ReadScriptCodes(Stream stream, int count)
        {
            var codes = new ScriptCode[count];
            for (int i = 0; i < count; i++)
                codes[i] = (ScriptCode)ReadUInt16(stream);
            return codes;
        }
    }
}
