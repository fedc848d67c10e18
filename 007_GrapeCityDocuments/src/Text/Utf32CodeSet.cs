/*
 * Builds a set of Unicode code points as an ordered list of include and exclude intervals and
 * expands it into a HashSet<int> on demand. Intervals come from explicit first and last pairs or
 * from UnicodeBlock values, which a static table maps to code ranges; the constructors and the
 * Append and Exclude methods only add to the list and return the same instance for chaining.
 * Nothing is merged or checked for overlap while building: ToHashSet replays the list in order,
 * adding included codes and removing excluded ones, so a later interval wins over an earlier one.
 * Utf32Interval packs one interval's block value and exclude flag into one int.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Instances are built step by step; the content depends on the order of calls because
    /// exclusions only remove codes added by earlier intervals.
    /// </summary>
    internal class Utf32CodeSet
    {
        /// <summary>
        /// Shared range table, indexed by the integer value of a UnicodeBlock; filled once by the
        /// static constructor and only read afterwards.
        /// </summary>
        private static readonly Utf32Interval[] _unicodeBlocks;
        /// <summary>
        /// Intervals in the order they were added, both inclusions and exclusions; ToHashSet
        /// depends on this order.
        /// </summary>
        private readonly List<Utf32Interval> _intervals;

        /// <summary>
        /// Fills the block table; each assignment stores the block's inclusive first and last code
        /// at the slot given by the block's enum value.
        /// </summary>
        static Utf32CodeSet()
        {
            // The table has one slot per enum name, so every UnicodeBlock value used for lookup
            // must be lower than the number of names or indexing throws.
            _unicodeBlocks = new Utf32Interval[Enum.GetNames(typeof(Documents.Text.UnicodeBlock)).Length];
            // 0x00..0x7F, 128 codes; all ranges here are inclusive at both ends.
            _unicodeBlocks[(int)UnicodeBlock.Basic_Latin] = new Utf32Interval(0x00000, 0x0007F);
            _unicodeBlocks[(int)UnicodeBlock.Latin_1_Supplement] = new Utf32Interval(0x00080, 0x000FF);
            _unicodeBlocks[(int)UnicodeBlock.Latin_Extended_A] = new Utf32Interval(0x00100, 0x0017F);
            _unicodeBlocks[(int)UnicodeBlock.Latin_Extended_B] = new Utf32Interval(0x00180, 0x0024F);
            _unicodeBlocks[(int)UnicodeBlock.IPA_Extensions] = new Utf32Interval(0x00250, 0x002AF);
            _unicodeBlocks[(int)UnicodeBlock.Spacing_Modifier_Letters] = new Utf32Interval(0x002B0, 0x002FF);
            _unicodeBlocks[(int)UnicodeBlock.Combining_Diacritical_Marks] = new Utf32Interval(0x00300, 0x0036F);
            _unicodeBlocks[(int)UnicodeBlock.Greek_And_Coptic] = new Utf32Interval(0x00370, 0x003FF);
            _unicodeBlocks[(int)UnicodeBlock.Cyrillic] = new Utf32Interval(0x00400, 0x004FF);
            _unicodeBlocks[(int)UnicodeBlock.Cyrillic_Supplement] = new Utf32Interval(0x00500, 0x0052F);
            _unicodeBlocks[(int)UnicodeBlock.Armenian] = new Utf32Interval(0x00530, 0x0058F);
            _unicodeBlocks[(int)UnicodeBlock.Hebrew] = new Utf32Interval(0x00590, 0x005FF);
            _unicodeBlocks[(int)UnicodeBlock.Arabic] = new Utf32Interval(0x00600, 0x006FF);
            _unicodeBlocks[(int)UnicodeBlock.Syriac] = new Utf32Interval(0x00700, 0x0074F);
            _unicodeBlocks[(int)UnicodeBlock.Arabic_Supplement] = new Utf32Interval(0x00750, 0x0077F);
            _unicodeBlocks[(int)UnicodeBlock.Thaana] = new Utf32Interval(0x00780, 0x007BF);
            _unicodeBlocks[(int)UnicodeBlock.NKo] = new Utf32Interval(0x007C0, 0x007FF);
            _unicodeBlocks[(int)UnicodeBlock.Samaritan] = new Utf32Interval(0x00800, 0x0083F);
            _unicodeBlocks[(int)UnicodeBlock.Mandaic] = new Utf32Interval(0x00840, 0x0085F);
            _unicodeBlocks[(int)UnicodeBlock.Syriac_Supplement] = new Utf32Interval(0x00860, 0x0086F);
            // Ranges need not be adjacent: codes 0x870..0x89F lie in no entry of this table, so no
            // block can add them and only explicit code pairs reach them.
            _unicodeBlocks[(int)UnicodeBlock.Arabic_Extended_A] = new Utf32Interval(0x008A0, 0x008FF);
            _unicodeBlocks[(int)UnicodeBlock.Devanagari] = new Utf32Interval(0x00900, 0x0097F);
            _unicodeBlocks[(int)UnicodeBlock.Bengali] = new Utf32Interval(0x00980, 0x009FF);
            _unicodeBlocks[(int)UnicodeBlock.Gurmukhi] = new Utf32Interval(0x00A00, 0x00A7F);
            _unicodeBlocks[(int)UnicodeBlock.Gujarati] = new Utf32Interval(0x00A80, 0x00AFF);
            _unicodeBlocks[(int)UnicodeBlock.Oriya] = new Utf32Interval(0x00B00, 0x00B7F);
            _unicodeBlocks[(int)UnicodeBlock.Tamil] = new Utf32Interval(0x00B80, 0x00BFF);
            _unicodeBlocks[(int)UnicodeBlock.Telugu] = new Utf32Interval(0x00C00, 0x00C7F);
            _unicodeBlocks[(int)UnicodeBlock.Kannada] = new Utf32Interval(0x00C80, 0x00CFF);
            _unicodeBlocks[(int)UnicodeBlock.Malayalam] = new Utf32Interval(0x00D00, 0x00D7F);
            _unicodeBlocks[(int)UnicodeBlock.Sinhala] = new Utf32Interval(0x00D80, 0x00DFF);
            _unicodeBlocks[(int)UnicodeBlock.Thai] = new Utf32Interval(0x00E00, 0x00E7F);
            _unicodeBlocks[(int)UnicodeBlock.Lao] = new Utf32Interval(0x00E80, 0x00EFF);
            // 0xF00..0xFFF, 256 codes, the last entry below 0x1000.
            _unicodeBlocks[(int)UnicodeBlock.Tibetan] = new Utf32Interval(0x00F00, 0x00FFF);
            _unicodeBlocks[(int)UnicodeBlock.Myanmar] = new Utf32Interval(0x01000, 0x0109F);
            _unicodeBlocks[(int)UnicodeBlock.Georgian] = new Utf32Interval(0x010A0, 0x010FF);
            _unicodeBlocks[(int)UnicodeBlock.Hangul_Jamo] = new Utf32Interval(0x01100, 0x011FF);
            _unicodeBlocks[(int)UnicodeBlock.Ethiopic] = new Utf32Interval(0x01200, 0x0137F);
            _unicodeBlocks[(int)UnicodeBlock.Ethiopic_Supplement] = new Utf32Interval(0x01380, 0x0139F);
            _unicodeBlocks[(int)UnicodeBlock.Cherokee] = new Utf32Interval(0x013A0, 0x013FF);
            _unicodeBlocks[(int)UnicodeBlock.Unified_Canadian_Aboriginal_Syllabics] = new Utf32Interval(0x01400, 0x0167F);
            _unicodeBlocks[(int)UnicodeBlock.Ogham] = new Utf32Interval(0x01680, 0x0169F);
            _unicodeBlocks[(int)UnicodeBlock.Runic] = new Utf32Interval(0x016A0, 0x016FF);
            _unicodeBlocks[(int)UnicodeBlock.Tagalog] = new Utf32Interval(0x01700, 0x0171F);
            _unicodeBlocks[(int)UnicodeBlock.Hanunoo] = new Utf32Interval(0x01720, 0x0173F);
            _unicodeBlocks[(int)UnicodeBlock.Buhid] = new Utf32Interval(0x01740, 0x0175F);
            _unicodeBlocks[(int)UnicodeBlock.Tagbanwa] = new Utf32Interval(0x01760, 0x0177F);
            _unicodeBlocks[(int)UnicodeBlock.Khmer] = new Utf32Interval(0x01780, 0x017FF);
            _unicodeBlocks[(int)UnicodeBlock.Mongolian] = new Utf32Interval(0x01800, 0x018AF);
            _unicodeBlocks[(int)UnicodeBlock.Unified_Canadian_Aboriginal_Syllabics_Extended] = new Utf32Interval(0x018B0, 0x018FF);
            _unicodeBlocks[(int)UnicodeBlock.Limbu] = new Utf32Interval(0x01900, 0x0194F);
            _unicodeBlocks[(int)UnicodeBlock.Tai_Le] = new Utf32Interval(0x01950, 0x0197F);
            _unicodeBlocks[(int)UnicodeBlock.New_Tai_Lue] = new Utf32Interval(0x01980, 0x019DF);
            _unicodeBlocks[(int)UnicodeBlock.Khmer_Symbols] = new Utf32Interval(0x019E0, 0x019FF);
            _unicodeBlocks[(int)UnicodeBlock.Buginese] = new Utf32Interval(0x01A00, 0x01A1F);
            _unicodeBlocks[(int)UnicodeBlock.Tai_Tham] = new Utf32Interval(0x01A20, 0x01AAF);
            _unicodeBlocks[(int)UnicodeBlock.Combining_Diacritical_Marks_Extended] = new Utf32Interval(0x01AB0, 0x01AFF);
            _unicodeBlocks[(int)UnicodeBlock.Balinese] = new Utf32Interval(0x01B00, 0x01B7F);
            _unicodeBlocks[(int)UnicodeBlock.Sundanese] = new Utf32Interval(0x01B80, 0x01BBF);
            _unicodeBlocks[(int)UnicodeBlock.Batak] = new Utf32Interval(0x01BC0, 0x01BFF);
            _unicodeBlocks[(int)UnicodeBlock.Lepcha] = new Utf32Interval(0x01C00, 0x01C4F);
            _unicodeBlocks[(int)UnicodeBlock.Ol_Chiki] = new Utf32Interval(0x01C50, 0x01C7F);
            _unicodeBlocks[(int)UnicodeBlock.Cyrillic_Extended_C] = new Utf32Interval(0x01C80, 0x01C8F);
            _unicodeBlocks[(int)UnicodeBlock.Georgian_Extended] = new Utf32Interval(0x01C90, 0x01CBF);
            _unicodeBlocks[(int)UnicodeBlock.Sundanese_Supplement] = new Utf32Interval(0x01CC0, 0x01CCF);
            _unicodeBlocks[(int)UnicodeBlock.Vedic_Extensions] = new Utf32Interval(0x01CD0, 0x01CFF);
            _unicodeBlocks[(int)UnicodeBlock.Phonetic_Extensions] = new Utf32Interval(0x01D00, 0x01D7F);
            _unicodeBlocks[(int)UnicodeBlock.Phonetic_Extensions_Supplement] = new Utf32Interval(0x01D80, 0x01DBF);
            _unicodeBlocks[(int)UnicodeBlock.Combining_Diacritical_Marks_Supplement] = new Utf32Interval(0x01DC0, 0x01DFF);
            _unicodeBlocks[(int)UnicodeBlock.Latin_Extended_Additional] = new Utf32Interval(0x01E00, 0x01EFF);
            _unicodeBlocks[(int)UnicodeBlock.Greek_Extended] = new Utf32Interval(0x01F00, 0x01FFF);
            // Punctuation and symbol ranges from here to 0x2BFF follow each other without gaps in
            // this table.
            _unicodeBlocks[(int)UnicodeBlock.General_Punctuation] = new Utf32Interval(0x02000, 0x0206F);
            _unicodeBlocks[(int)UnicodeBlock.Superscripts_And_Subscripts] = new Utf32Interval(0x02070, 0x0209F);
            _unicodeBlocks[(int)UnicodeBlock.Currency_Symbols] = new Utf32Interval(0x020A0, 0x020CF);
            _unicodeBlocks[(int)UnicodeBlock.Combining_Diacritical_Marks_For_Symbols] = new Utf32Interval(0x020D0, 0x020FF);
            _unicodeBlocks[(int)UnicodeBlock.Letterlike_Symbols] = new Utf32Interval(0x02100, 0x0214F);
            _unicodeBlocks[(int)UnicodeBlock.Number_Forms] = new Utf32Interval(0x02150, 0x0218F);
            _unicodeBlocks[(int)UnicodeBlock.Arrows] = new Utf32Interval(0x02190, 0x021FF);
            _unicodeBlocks[(int)UnicodeBlock.Mathematical_Operators] = new Utf32Interval(0x02200, 0x022FF);
            _unicodeBlocks[(int)UnicodeBlock.Miscellaneous_Technical] = new Utf32Interval(0x02300, 0x023FF);
            _unicodeBlocks[(int)UnicodeBlock.Control_Pictures] = new Utf32Interval(0x02400, 0x0243F);
            _unicodeBlocks[(int)UnicodeBlock.Optical_Character_Recognition] = new Utf32Interval(0x02440, 0x0245F);
            _unicodeBlocks[(int)UnicodeBlock.Enclosed_Alphanumerics] = new Utf32Interval(0x02460, 0x024FF);
            _unicodeBlocks[(int)UnicodeBlock.Box_Drawing] = new Utf32Interval(0x02500, 0x0257F);
            _unicodeBlocks[(int)UnicodeBlock.Block_Elements] = new Utf32Interval(0x02580, 0x0259F);
            _unicodeBlocks[(int)UnicodeBlock.Geometric_Shapes] = new Utf32Interval(0x025A0, 0x025FF);
            _unicodeBlocks[(int)UnicodeBlock.Miscellaneous_Symbols] = new Utf32Interval(0x02600, 0x026FF);
            _unicodeBlocks[(int)UnicodeBlock.Dingbats] = new Utf32Interval(0x02700, 0x027BF);
            _unicodeBlocks[(int)UnicodeBlock.Miscellaneous_Mathematical_Symbols_A] = new Utf32Interval(0x027C0, 0x027EF);
            _unicodeBlocks[(int)UnicodeBlock.Supplemental_Arrows_A] = new Utf32Interval(0x027F0, 0x027FF);
            _unicodeBlocks[(int)UnicodeBlock.Braille_Patterns] = new Utf32Interval(0x02800, 0x028FF);
            _unicodeBlocks[(int)UnicodeBlock.Supplemental_Arrows_B] = new Utf32Interval(0x02900, 0x0297F);
            _unicodeBlocks[(int)UnicodeBlock.Miscellaneous_Mathematical_Symbols_B] = new Utf32Interval(0x02980, 0x029FF);
            _unicodeBlocks[(int)UnicodeBlock.Supplemental_Mathematical_Operators] = new Utf32Interval(0x02A00, 0x02AFF);
            _unicodeBlocks[(int)UnicodeBlock.Miscellaneous_Symbols_And_Arrows] = new Utf32Interval(0x02B00, 0x02BFF);
            _unicodeBlocks[(int)UnicodeBlock.Glagolitic] = new Utf32Interval(0x02C00, 0x02C5F);
            _unicodeBlocks[(int)UnicodeBlock.Latin_Extended_C] = new Utf32Interval(0x02C60, 0x02C7F);
            _unicodeBlocks[(int)UnicodeBlock.Coptic] = new Utf32Interval(0x02C80, 0x02CFF);
            _unicodeBlocks[(int)UnicodeBlock.Georgian_Supplement] = new Utf32Interval(0x02D00, 0x02D2F);
            _unicodeBlocks[(int)UnicodeBlock.Tifinagh] = new Utf32Interval(0x02D30, 0x02D7F);
            _unicodeBlocks[(int)UnicodeBlock.Ethiopic_Extended] = new Utf32Interval(0x02D80, 0x02DDF);
            _unicodeBlocks[(int)UnicodeBlock.Cyrillic_Extended_A] = new Utf32Interval(0x02DE0, 0x02DFF);
            _unicodeBlocks[(int)UnicodeBlock.Supplemental_Punctuation] = new Utf32Interval(0x02E00, 0x02E7F);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Radicals_Supplement] = new Utf32Interval(0x02E80, 0x02EFF);
            _unicodeBlocks[(int)UnicodeBlock.Kangxi_Radicals] = new Utf32Interval(0x02F00, 0x02FDF);
            _unicodeBlocks[(int)UnicodeBlock.Ideographic_Description_Characters] = new Utf32Interval(0x02FF0, 0x02FFF);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Symbols_And_Punctuation] = new Utf32Interval(0x03000, 0x0303F);
            _unicodeBlocks[(int)UnicodeBlock.Hiragana] = new Utf32Interval(0x03040, 0x0309F);
            _unicodeBlocks[(int)UnicodeBlock.Katakana] = new Utf32Interval(0x030A0, 0x030FF);
            _unicodeBlocks[(int)UnicodeBlock.Bopomofo] = new Utf32Interval(0x03100, 0x0312F);
            _unicodeBlocks[(int)UnicodeBlock.Hangul_Compatibility_Jamo] = new Utf32Interval(0x03130, 0x0318F);
            _unicodeBlocks[(int)UnicodeBlock.Kanbun] = new Utf32Interval(0x03190, 0x0319F);
            _unicodeBlocks[(int)UnicodeBlock.Bopomofo_Extended] = new Utf32Interval(0x031A0, 0x031BF);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Strokes] = new Utf32Interval(0x031C0, 0x031EF);
            _unicodeBlocks[(int)UnicodeBlock.Katakana_Phonetic_Extensions] = new Utf32Interval(0x031F0, 0x031FF);
            _unicodeBlocks[(int)UnicodeBlock.Enclosed_CJK_Letters_And_Months] = new Utf32Interval(0x03200, 0x032FF);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Compatibility] = new Utf32Interval(0x03300, 0x033FF);
            // 0x3400..0x4DBF covers 6592 codes, so appending this block adds 6592 ints in
            // ToHashSet.
            _unicodeBlocks[(int)UnicodeBlock.CJK_Unified_Ideographs_Extension_A] = new Utf32Interval(0x03400, 0x04DBF);
            _unicodeBlocks[(int)UnicodeBlock.Yijing_Hexagram_Symbols] = new Utf32Interval(0x04DC0, 0x04DFF);
            // 0x4E00..0x9FFF covers 20992 codes, one of the largest ranges below 0x10000.
            _unicodeBlocks[(int)UnicodeBlock.CJK_Unified_Ideographs] = new Utf32Interval(0x04E00, 0x09FFF);
            _unicodeBlocks[(int)UnicodeBlock.Yi_Syllables] = new Utf32Interval(0x0A000, 0x0A48F);
            _unicodeBlocks[(int)UnicodeBlock.Yi_Radicals] = new Utf32Interval(0x0A490, 0x0A4CF);
            _unicodeBlocks[(int)UnicodeBlock.Lisu] = new Utf32Interval(0x0A4D0, 0x0A4FF);
            _unicodeBlocks[(int)UnicodeBlock.Vai] = new Utf32Interval(0x0A500, 0x0A63F);
            _unicodeBlocks[(int)UnicodeBlock.Cyrillic_Extended_B] = new Utf32Interval(0x0A640, 0x0A69F);
            _unicodeBlocks[(int)UnicodeBlock.Bamum] = new Utf32Interval(0x0A6A0, 0x0A6FF);
            _unicodeBlocks[(int)UnicodeBlock.Modifier_Tone_Letters] = new Utf32Interval(0x0A700, 0x0A71F);
            _unicodeBlocks[(int)UnicodeBlock.Latin_Extended_D] = new Utf32Interval(0x0A720, 0x0A7FF);
            _unicodeBlocks[(int)UnicodeBlock.Syloti_Nagri] = new Utf32Interval(0x0A800, 0x0A82F);
            _unicodeBlocks[(int)UnicodeBlock.Common_Indic_Number_Forms] = new Utf32Interval(0x0A830, 0x0A83F);
            _unicodeBlocks[(int)UnicodeBlock.Phags_Pa] = new Utf32Interval(0x0A840, 0x0A87F);
            _unicodeBlocks[(int)UnicodeBlock.Saurashtra] = new Utf32Interval(0x0A880, 0x0A8DF);
            _unicodeBlocks[(int)UnicodeBlock.Devanagari_Extended] = new Utf32Interval(0x0A8E0, 0x0A8FF);
            _unicodeBlocks[(int)UnicodeBlock.Kayah_Li] = new Utf32Interval(0x0A900, 0x0A92F);
            _unicodeBlocks[(int)UnicodeBlock.Rejang] = new Utf32Interval(0x0A930, 0x0A95F);
            _unicodeBlocks[(int)UnicodeBlock.Hangul_Jamo_Extended_A] = new Utf32Interval(0x0A960, 0x0A97F);
            _unicodeBlocks[(int)UnicodeBlock.Javanese] = new Utf32Interval(0x0A980, 0x0A9DF);
            _unicodeBlocks[(int)UnicodeBlock.Myanmar_Extended_B] = new Utf32Interval(0x0A9E0, 0x0A9FF);
            _unicodeBlocks[(int)UnicodeBlock.Cham] = new Utf32Interval(0x0AA00, 0x0AA5F);
            _unicodeBlocks[(int)UnicodeBlock.Myanmar_Extended_A] = new Utf32Interval(0x0AA60, 0x0AA7F);
            _unicodeBlocks[(int)UnicodeBlock.Tai_Viet] = new Utf32Interval(0x0AA80, 0x0AADF);
            _unicodeBlocks[(int)UnicodeBlock.Meetei_Mayek_Extensions] = new Utf32Interval(0x0AAE0, 0x0AAFF);
            _unicodeBlocks[(int)UnicodeBlock.Ethiopic_Extended_A] = new Utf32Interval(0x0AB00, 0x0AB2F);
            _unicodeBlocks[(int)UnicodeBlock.Latin_Extended_E] = new Utf32Interval(0x0AB30, 0x0AB6F);
            _unicodeBlocks[(int)UnicodeBlock.Cherokee_Supplement] = new Utf32Interval(0x0AB70, 0x0ABBF);
            _unicodeBlocks[(int)UnicodeBlock.Meetei_Mayek] = new Utf32Interval(0x0ABC0, 0x0ABFF);
            // 0xAC00..0xD7AF covers 11184 codes.
            _unicodeBlocks[(int)UnicodeBlock.Hangul_Syllables] = new Utf32Interval(0x0AC00, 0x0D7AF);
            _unicodeBlocks[(int)UnicodeBlock.Hangul_Jamo_Extended_B] = new Utf32Interval(0x0D7B0, 0x0D7FF);
            // The three surrogate ranges together span 0xD800..0xDFFF; ToHashSet adds these values
            // as plain ints like any other code.
            _unicodeBlocks[(int)UnicodeBlock.High_Surrogates] = new Utf32Interval(0x0D800, 0x0DB7F);
            _unicodeBlocks[(int)UnicodeBlock.High_Private_Use_Surrogates] = new Utf32Interval(0x0DB80, 0x0DBFF);
            _unicodeBlocks[(int)UnicodeBlock.Low_Surrogates] = new Utf32Interval(0x0DC00, 0x0DFFF);
            // 0xE000..0xF8FF covers 6400 codes.
            _unicodeBlocks[(int)UnicodeBlock.Private_Use_Area] = new Utf32Interval(0x0E000, 0x0F8FF);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Compatibility_Ideographs] = new Utf32Interval(0x0F900, 0x0FAFF);
            _unicodeBlocks[(int)UnicodeBlock.Alphabetic_Presentation_Forms] = new Utf32Interval(0x0FB00, 0x0FB4F);
            _unicodeBlocks[(int)UnicodeBlock.Arabic_Presentation_Forms_A] = new Utf32Interval(0x0FB50, 0x0FDFF);
            _unicodeBlocks[(int)UnicodeBlock.Variation_Selectors] = new Utf32Interval(0x0FE00, 0x0FE0F);
            _unicodeBlocks[(int)UnicodeBlock.Vertical_Forms] = new Utf32Interval(0x0FE10, 0x0FE1F);
            _unicodeBlocks[(int)UnicodeBlock.Combining_Half_Marks] = new Utf32Interval(0x0FE20, 0x0FE2F);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Compatibility_Forms] = new Utf32Interval(0x0FE30, 0x0FE4F);
            _unicodeBlocks[(int)UnicodeBlock.Small_Form_Variants] = new Utf32Interval(0x0FE50, 0x0FE6F);
            _unicodeBlocks[(int)UnicodeBlock.Arabic_Presentation_Forms_B] = new Utf32Interval(0x0FE70, 0x0FEFF);
            _unicodeBlocks[(int)UnicodeBlock.Halfwidth_And_Fullwidth_Forms] = new Utf32Interval(0x0FF00, 0x0FFEF);
            // Ends at 0xFFFF, the last code that fits in 16 bits; the entries after it need more.
            _unicodeBlocks[(int)UnicodeBlock.Specials] = new Utf32Interval(0x0FFF0, 0x0FFFF);
            // First entry above 0xFFFF.
            _unicodeBlocks[(int)UnicodeBlock.Linear_B_Syllabary] = new Utf32Interval(0x10000, 0x1007F);
            _unicodeBlocks[(int)UnicodeBlock.Linear_B_Ideograms] = new Utf32Interval(0x10080, 0x100FF);
            _unicodeBlocks[(int)UnicodeBlock.Aegean_Numbers] = new Utf32Interval(0x10100, 0x1013F);
            _unicodeBlocks[(int)UnicodeBlock.Ancient_Greek_Numbers] = new Utf32Interval(0x10140, 0x1018F);
            _unicodeBlocks[(int)UnicodeBlock.Ancient_Symbols] = new Utf32Interval(0x10190, 0x101CF);
            _unicodeBlocks[(int)UnicodeBlock.Phaistos_Disc] = new Utf32Interval(0x101D0, 0x101FF);
            // Codes 0x10200..0x1027F fall between Phaistos_Disc and Lycian and are in no entry.
            _unicodeBlocks[(int)UnicodeBlock.Lycian] = new Utf32Interval(0x10280, 0x1029F);
            _unicodeBlocks[(int)UnicodeBlock.Carian] = new Utf32Interval(0x102A0, 0x102DF);
            _unicodeBlocks[(int)UnicodeBlock.Coptic_Epact_Numbers] = new Utf32Interval(0x102E0, 0x102FF);
            _unicodeBlocks[(int)UnicodeBlock.Old_Italic] = new Utf32Interval(0x10300, 0x1032F);
            _unicodeBlocks[(int)UnicodeBlock.Gothic] = new Utf32Interval(0x10330, 0x1034F);
            _unicodeBlocks[(int)UnicodeBlock.Old_Permic] = new Utf32Interval(0x10350, 0x1037F);
            _unicodeBlocks[(int)UnicodeBlock.Ugaritic] = new Utf32Interval(0x10380, 0x1039F);
            _unicodeBlocks[(int)UnicodeBlock.Old_Persian] = new Utf32Interval(0x103A0, 0x103DF);
            _unicodeBlocks[(int)UnicodeBlock.Deseret] = new Utf32Interval(0x10400, 0x1044F);
            _unicodeBlocks[(int)UnicodeBlock.Shavian] = new Utf32Interval(0x10450, 0x1047F);
            _unicodeBlocks[(int)UnicodeBlock.Osmanya] = new Utf32Interval(0x10480, 0x104AF);
            _unicodeBlocks[(int)UnicodeBlock.Osage] = new Utf32Interval(0x104B0, 0x104FF);
            _unicodeBlocks[(int)UnicodeBlock.Elbasan] = new Utf32Interval(0x10500, 0x1052F);
            _unicodeBlocks[(int)UnicodeBlock.Caucasian_Albanian] = new Utf32Interval(0x10530, 0x1056F);
            _unicodeBlocks[(int)UnicodeBlock.Linear_A] = new Utf32Interval(0x10600, 0x1077F);
            _unicodeBlocks[(int)UnicodeBlock.Cypriot_Syllabary] = new Utf32Interval(0x10800, 0x1083F);
            _unicodeBlocks[(int)UnicodeBlock.Imperial_Aramaic] = new Utf32Interval(0x10840, 0x1085F);
            _unicodeBlocks[(int)UnicodeBlock.Palmyrene] = new Utf32Interval(0x10860, 0x1087F);
            _unicodeBlocks[(int)UnicodeBlock.Nabataean] = new Utf32Interval(0x10880, 0x108AF);
            _unicodeBlocks[(int)UnicodeBlock.Hatran] = new Utf32Interval(0x108E0, 0x108FF);
            _unicodeBlocks[(int)UnicodeBlock.Phoenician] = new Utf32Interval(0x10900, 0x1091F);
            _unicodeBlocks[(int)UnicodeBlock.Lydian] = new Utf32Interval(0x10920, 0x1093F);
            _unicodeBlocks[(int)UnicodeBlock.Meroitic_Hieroglyphs] = new Utf32Interval(0x10980, 0x1099F);
            _unicodeBlocks[(int)UnicodeBlock.Meroitic_Cursive] = new Utf32Interval(0x109A0, 0x109FF);
            _unicodeBlocks[(int)UnicodeBlock.Kharoshthi] = new Utf32Interval(0x10A00, 0x10A5F);
            _unicodeBlocks[(int)UnicodeBlock.Old_South_Arabian] = new Utf32Interval(0x10A60, 0x10A7F);
            _unicodeBlocks[(int)UnicodeBlock.Old_North_Arabian] = new Utf32Interval(0x10A80, 0x10A9F);
            _unicodeBlocks[(int)UnicodeBlock.Manichaean] = new Utf32Interval(0x10AC0, 0x10AFF);
            _unicodeBlocks[(int)UnicodeBlock.Avestan] = new Utf32Interval(0x10B00, 0x10B3F);
            _unicodeBlocks[(int)UnicodeBlock.Inscriptional_Parthian] = new Utf32Interval(0x10B40, 0x10B5F);
            _unicodeBlocks[(int)UnicodeBlock.Inscriptional_Pahlavi] = new Utf32Interval(0x10B60, 0x10B7F);
            _unicodeBlocks[(int)UnicodeBlock.Psalter_Pahlavi] = new Utf32Interval(0x10B80, 0x10BAF);
            _unicodeBlocks[(int)UnicodeBlock.Old_Turkic] = new Utf32Interval(0x10C00, 0x10C4F);
            _unicodeBlocks[(int)UnicodeBlock.Old_Hungarian] = new Utf32Interval(0x10C80, 0x10CFF);
            _unicodeBlocks[(int)UnicodeBlock.Hanifi_Rohingya] = new Utf32Interval(0x10D00, 0x10D3F);
            _unicodeBlocks[(int)UnicodeBlock.Rumi_Numeral_Symbols] = new Utf32Interval(0x10E60, 0x10E7F);
            _unicodeBlocks[(int)UnicodeBlock.Yezidi] = new Utf32Interval(0x10E80, 0x10EBF);
            _unicodeBlocks[(int)UnicodeBlock.Old_Sogdian] = new Utf32Interval(0x10F00, 0x10F2F);
            _unicodeBlocks[(int)UnicodeBlock.Sogdian] = new Utf32Interval(0x10F30, 0x10F6F);
            _unicodeBlocks[(int)UnicodeBlock.Chorasmian] = new Utf32Interval(0x10FB0, 0x10FDF);
            _unicodeBlocks[(int)UnicodeBlock.Elymaic] = new Utf32Interval(0x10FE0, 0x10FFF);
            _unicodeBlocks[(int)UnicodeBlock.Brahmi] = new Utf32Interval(0x11000, 0x1107F);
            _unicodeBlocks[(int)UnicodeBlock.Kaithi] = new Utf32Interval(0x11080, 0x110CF);
            _unicodeBlocks[(int)UnicodeBlock.Sora_Sompeng] = new Utf32Interval(0x110D0, 0x110FF);
            _unicodeBlocks[(int)UnicodeBlock.Chakma] = new Utf32Interval(0x11100, 0x1114F);
            _unicodeBlocks[(int)UnicodeBlock.Mahajani] = new Utf32Interval(0x11150, 0x1117F);
            _unicodeBlocks[(int)UnicodeBlock.Sharada] = new Utf32Interval(0x11180, 0x111DF);
            _unicodeBlocks[(int)UnicodeBlock.Sinhala_Archaic_Numbers] = new Utf32Interval(0x111E0, 0x111FF);
            _unicodeBlocks[(int)UnicodeBlock.Khojki] = new Utf32Interval(0x11200, 0x1124F);
            _unicodeBlocks[(int)UnicodeBlock.Multani] = new Utf32Interval(0x11280, 0x112AF);
            _unicodeBlocks[(int)UnicodeBlock.Khudawadi] = new Utf32Interval(0x112B0, 0x112FF);
            _unicodeBlocks[(int)UnicodeBlock.Grantha] = new Utf32Interval(0x11300, 0x1137F);
            _unicodeBlocks[(int)UnicodeBlock.Newa] = new Utf32Interval(0x11400, 0x1147F);
            _unicodeBlocks[(int)UnicodeBlock.Tirhuta] = new Utf32Interval(0x11480, 0x114DF);
            _unicodeBlocks[(int)UnicodeBlock.Siddham] = new Utf32Interval(0x11580, 0x115FF);
            _unicodeBlocks[(int)UnicodeBlock.Modi] = new Utf32Interval(0x11600, 0x1165F);
            _unicodeBlocks[(int)UnicodeBlock.Mongolian_Supplement] = new Utf32Interval(0x11660, 0x1167F);
            _unicodeBlocks[(int)UnicodeBlock.Takri] = new Utf32Interval(0x11680, 0x116CF);
            _unicodeBlocks[(int)UnicodeBlock.Ahom] = new Utf32Interval(0x11700, 0x1173F);
            _unicodeBlocks[(int)UnicodeBlock.Dogra] = new Utf32Interval(0x11800, 0x1184F);
            _unicodeBlocks[(int)UnicodeBlock.Warang_Citi] = new Utf32Interval(0x118A0, 0x118FF);
            _unicodeBlocks[(int)UnicodeBlock.Dives_Akuru] = new Utf32Interval(0x11900, 0x1195F);
            _unicodeBlocks[(int)UnicodeBlock.Nandinagari] = new Utf32Interval(0x119A0, 0x119FF);
            _unicodeBlocks[(int)UnicodeBlock.Zanabazar_Square] = new Utf32Interval(0x11A00, 0x11A4F);
            _unicodeBlocks[(int)UnicodeBlock.Soyombo] = new Utf32Interval(0x11A50, 0x11AAF);
            _unicodeBlocks[(int)UnicodeBlock.Pau_Cin_Hau] = new Utf32Interval(0x11AC0, 0x11AFF);
            _unicodeBlocks[(int)UnicodeBlock.Bhaiksuki] = new Utf32Interval(0x11C00, 0x11C6F);
            _unicodeBlocks[(int)UnicodeBlock.Marchen] = new Utf32Interval(0x11C70, 0x11CBF);
            _unicodeBlocks[(int)UnicodeBlock.Masaram_Gondi] = new Utf32Interval(0x11D00, 0x11D5F);
            _unicodeBlocks[(int)UnicodeBlock.Gunjala_Gondi] = new Utf32Interval(0x11D60, 0x11DAF);
            _unicodeBlocks[(int)UnicodeBlock.Makasar] = new Utf32Interval(0x11EE0, 0x11EFF);
            _unicodeBlocks[(int)UnicodeBlock.Lisu_Supplement] = new Utf32Interval(0x11FB0, 0x11FBF);
            _unicodeBlocks[(int)UnicodeBlock.Tamil_Supplement] = new Utf32Interval(0x11FC0, 0x11FFF);
            // Statement order does not matter here: each range is stored at its enum slot, so
            // setting Cuneiform at 0x12000 after these two higher ranges changes nothing.
            _unicodeBlocks[(int)UnicodeBlock.Cuneiform_Numbers_And_Punctuation] = new Utf32Interval(0x12400, 0x1247F);
            _unicodeBlocks[(int)UnicodeBlock.Early_Dynastic_Cuneiform] = new Utf32Interval(0x12480, 0x1254F);
            _unicodeBlocks[(int)UnicodeBlock.Cuneiform] = new Utf32Interval(0x12000, 0x123FF);
            _unicodeBlocks[(int)UnicodeBlock.Egyptian_Hieroglyphs] = new Utf32Interval(0x13000, 0x1342F);
            _unicodeBlocks[(int)UnicodeBlock.Egyptian_Hieroglyph_Format_Controls] = new Utf32Interval(0x13430, 0x1343F);
            _unicodeBlocks[(int)UnicodeBlock.Anatolian_Hieroglyphs] = new Utf32Interval(0x14400, 0x1467F);
            _unicodeBlocks[(int)UnicodeBlock.Bamum_Supplement] = new Utf32Interval(0x16800, 0x16A3F);
            _unicodeBlocks[(int)UnicodeBlock.Mro] = new Utf32Interval(0x16A40, 0x16A6F);
            _unicodeBlocks[(int)UnicodeBlock.Bassa_Vah] = new Utf32Interval(0x16AD0, 0x16AFF);
            _unicodeBlocks[(int)UnicodeBlock.Pahawh_Hmong] = new Utf32Interval(0x16B00, 0x16B8F);
            _unicodeBlocks[(int)UnicodeBlock.Medefaidrin] = new Utf32Interval(0x16E40, 0x16E9F);
            _unicodeBlocks[(int)UnicodeBlock.Miao] = new Utf32Interval(0x16F00, 0x16F9F);
            _unicodeBlocks[(int)UnicodeBlock.Ideographic_Symbols_And_Punctuation] = new Utf32Interval(0x16FE0, 0x16FFF);
            // 0x17000..0x187FF covers 6144 codes.
            _unicodeBlocks[(int)UnicodeBlock.Tangut] = new Utf32Interval(0x17000, 0x187FF);
            _unicodeBlocks[(int)UnicodeBlock.Tangut_Components] = new Utf32Interval(0x18800, 0x18AFF);
            _unicodeBlocks[(int)UnicodeBlock.Khitan_Small_Script] = new Utf32Interval(0x18B00, 0x18CFF);
            _unicodeBlocks[(int)UnicodeBlock.Tangut_Supplement] = new Utf32Interval(0x18D00, 0x18D8F);
            _unicodeBlocks[(int)UnicodeBlock.Kana_Supplement] = new Utf32Interval(0x1B000, 0x1B0FF);
            _unicodeBlocks[(int)UnicodeBlock.Kana_Extended_A] = new Utf32Interval(0x1B100, 0x1B12F);
            _unicodeBlocks[(int)UnicodeBlock.Small_Kana_Extension] = new Utf32Interval(0x1B130, 0x1B16F);
            _unicodeBlocks[(int)UnicodeBlock.Nushu] = new Utf32Interval(0x1B170, 0x1B2FF);
            _unicodeBlocks[(int)UnicodeBlock.Duployan] = new Utf32Interval(0x1BC00, 0x1BC9F);
            _unicodeBlocks[(int)UnicodeBlock.Shorthand_Format_Controls] = new Utf32Interval(0x1BCA0, 0x1BCAF);
            _unicodeBlocks[(int)UnicodeBlock.Byzantine_Musical_Symbols] = new Utf32Interval(0x1D000, 0x1D0FF);
            _unicodeBlocks[(int)UnicodeBlock.Musical_Symbols] = new Utf32Interval(0x1D100, 0x1D1FF);
            _unicodeBlocks[(int)UnicodeBlock.Ancient_Greek_Musical_Notation] = new Utf32Interval(0x1D200, 0x1D24F);
            _unicodeBlocks[(int)UnicodeBlock.Mayan_Numerals] = new Utf32Interval(0x1D2E0, 0x1D2FF);
            _unicodeBlocks[(int)UnicodeBlock.Tai_Xuan_Jing_Symbols] = new Utf32Interval(0x1D300, 0x1D35F);
            _unicodeBlocks[(int)UnicodeBlock.Counting_Rod_Numerals] = new Utf32Interval(0x1D360, 0x1D37F);
            // 0x1D400..0x1D7FF covers 1024 codes.
            _unicodeBlocks[(int)UnicodeBlock.Mathematical_Alphanumeric_Symbols] = new Utf32Interval(0x1D400, 0x1D7FF);
            _unicodeBlocks[(int)UnicodeBlock.Sutton_SignWriting] = new Utf32Interval(0x1D800, 0x1DAAF);
            _unicodeBlocks[(int)UnicodeBlock.Glagolitic_Supplement] = new Utf32Interval(0x1E000, 0x1E02F);
            _unicodeBlocks[(int)UnicodeBlock.Nyiakeng_Puachue_Hmong] = new Utf32Interval(0x1E100, 0x1E14F);
            _unicodeBlocks[(int)UnicodeBlock.Wancho] = new Utf32Interval(0x1E2C0, 0x1E2FF);
            _unicodeBlocks[(int)UnicodeBlock.Mende_Kikakui] = new Utf32Interval(0x1E800, 0x1E8DF);
            _unicodeBlocks[(int)UnicodeBlock.Adlam] = new Utf32Interval(0x1E900, 0x1E95F);
            _unicodeBlocks[(int)UnicodeBlock.Indic_Siyaq_Numbers] = new Utf32Interval(0x1EC70, 0x1ECBF);
            _unicodeBlocks[(int)UnicodeBlock.Ottoman_Siyaq_Numbers] = new Utf32Interval(0x1ED00, 0x1ED4F);
            _unicodeBlocks[(int)UnicodeBlock.Arabic_Mathematical_Alphabetic_Symbols] = new Utf32Interval(0x1EE00, 0x1EEFF);
            _unicodeBlocks[(int)UnicodeBlock.Mahjong_Tiles] = new Utf32Interval(0x1F000, 0x1F02F);
            _unicodeBlocks[(int)UnicodeBlock.Domino_Tiles] = new Utf32Interval(0x1F030, 0x1F09F);
            _unicodeBlocks[(int)UnicodeBlock.Playing_Cards] = new Utf32Interval(0x1F0A0, 0x1F0FF);
            _unicodeBlocks[(int)UnicodeBlock.Enclosed_Alphanumeric_Supplement] = new Utf32Interval(0x1F100, 0x1F1FF);
            _unicodeBlocks[(int)UnicodeBlock.Enclosed_Ideographic_Supplement] = new Utf32Interval(0x1F200, 0x1F2FF);
            _unicodeBlocks[(int)UnicodeBlock.Miscellaneous_Symbols_And_Pictographs] = new Utf32Interval(0x1F300, 0x1F5FF);
            _unicodeBlocks[(int)UnicodeBlock.Emoticons] = new Utf32Interval(0x1F600, 0x1F64F);
            _unicodeBlocks[(int)UnicodeBlock.Ornamental_Dingbats] = new Utf32Interval(0x1F650, 0x1F67F);
            _unicodeBlocks[(int)UnicodeBlock.Transport_And_Map_Symbols] = new Utf32Interval(0x1F680, 0x1F6FF);
            _unicodeBlocks[(int)UnicodeBlock.Alchemical_Symbols] = new Utf32Interval(0x1F700, 0x1F77F);
            _unicodeBlocks[(int)UnicodeBlock.Geometric_Shapes_Extended] = new Utf32Interval(0x1F780, 0x1F7FF);
            _unicodeBlocks[(int)UnicodeBlock.Supplemental_Arrows_C] = new Utf32Interval(0x1F800, 0x1F8FF);
            _unicodeBlocks[(int)UnicodeBlock.Supplemental_Symbols_And_Pictographs] = new Utf32Interval(0x1F900, 0x1F9FF);
            _unicodeBlocks[(int)UnicodeBlock.Chess_Symbols] = new Utf32Interval(0x1FA00, 0x1FA6F);
            _unicodeBlocks[(int)UnicodeBlock.Symbols_And_Pictographs_Extended_A] = new Utf32Interval(0x1FA70, 0x1FAFF);
            _unicodeBlocks[(int)UnicodeBlock.Symbols_For_Legacy_Computing] = new Utf32Interval(0x1FB00, 0x1FBFF);
            // 0x20000..0x2A6DF covers 42720 codes, so including this block costs that many HashSet
            // entries.
            _unicodeBlocks[(int)UnicodeBlock.CJK_Unified_Ideographs_Extension_B] = new Utf32Interval(0x20000, 0x2A6DF);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Unified_Ideographs_Extension_C] = new Utf32Interval(0x2A700, 0x2B73F);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Unified_Ideographs_Extension_D] = new Utf32Interval(0x2B740, 0x2B81F);
            // 0x2B820..0x2CEAF covers 5776 codes.
            _unicodeBlocks[(int)UnicodeBlock.CJK_Unified_Ideographs_Extension_E] = new Utf32Interval(0x2B820, 0x2CEAF);
            // 0x2CEB0..0x2EBEF covers 7488 codes.
            _unicodeBlocks[(int)UnicodeBlock.CJK_Unified_Ideographs_Extension_F] = new Utf32Interval(0x2CEB0, 0x2EBEF);
            _unicodeBlocks[(int)UnicodeBlock.CJK_Compatibility_Ideographs_Supplement] = new Utf32Interval(0x2F800, 0x2FA1F);
            // 0x30000..0x3134F covers 4944 codes, the highest entry below 0xE0000.
            _unicodeBlocks[(int)UnicodeBlock.CJK_Unified_Ideographs_Extension_G] = new Utf32Interval(0x30000, 0x3134F);
            // Next entry after 0x3134F starts at 0xE0000; no block in this table covers the codes
            // between.
            _unicodeBlocks[(int)UnicodeBlock.Tags] = new Utf32Interval(0xE0000, 0xE007F);
            _unicodeBlocks[(int)UnicodeBlock.Variation_Selectors_Supplement] = new Utf32Interval(0xE0100, 0xE01EF);
            // 0xF0000..0xFFFFF covers 65536 codes.
            _unicodeBlocks[(int)UnicodeBlock.Supplementary_Private_Use_Area_A] = new Utf32Interval(0xF0000, 0xFFFFF);
            // Ends at 0x10FFFF, the highest Unicode code point; this range alone also covers 65536
            // codes.
            _unicodeBlocks[(int)UnicodeBlock.Supplementary_Private_Use_Area_B] = new Utf32Interval(0x100000, 0x10FFFF);
        }

        /// <summary>
        /// Starts with an empty interval list, so ToHashSet returns an empty set until something is
        /// appended.
        /// </summary>
        public Utf32CodeSet()
        {
            _intervals = new List<Utf32Interval>();
        }

        /// <summary>
        /// Takes values in pairs, first then last code; the array needs an even length, since an
        /// odd one reads past its end. Pairs with last below first add nothing. Example: (0x41,
        /// 0x5A, 0x30, 0x20) adds only 0x41..0x5A.
        /// </summary>
        public Utf32CodeSet(params int[] firstLastCodes) : this()
        {
            // A null array gives an empty set, as the parameterless constructor does.
            if (firstLastCodes != null)
            {
                // Steps by two so i always points at the first code of a pair.
                for (int i = 0, c = firstLastCodes.Length; i < c; i += 2)
                {
                    int f = firstLastCodes[i];
                    int l = firstLastCodes[i + 1];
                    // Equal codes are kept, giving a one-code interval.
                    if (l >= f)
                    {
                        _intervals.Add(new Utf32Interval(f, l));
                    }
                }
            }
        }

        /// <summary>
        /// Adds each given block's range as an inclusion tagged with that block value; null gives
        /// an empty set.
        /// </summary>
        public Utf32CodeSet(params UnicodeBlock[] unicodeBlocks) : this()
        {
            if (unicodeBlocks != null)
            {
                for (int i = 0; i < unicodeBlocks.Length; i++)
                {
                    var bl = unicodeBlocks[i];
                    // Enum value 0 is skipped and adds nothing.
                    if (bl != 0)
                    {
                        // Copy of the range from the static table; only its first and last code
                        // are used.
                        var iv = _unicodeBlocks[(int)bl];
                        _intervals.Add(Utf32Interval.Create(iv.FirstCode, iv.LastCode, bl));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, so changes made through it are seen by ToHashSet and later calls.
        /// </summary>
        public List<Utf32Interval> Intervals
        {
            get { return _intervals; }
        }

        /// <summary>
        /// Expands the intervals into individual codes, replaying them in the order they were
        /// added. Example: Basic_Latin, then Exclude(0x30, 0x39), then Append(0x35, 0x35) gives 128
        /// - 10 + 1 = 119 codes.
        /// </summary>
        public HashSet<int> ToHashSet()
        {
            var set = new HashSet<int>();
            var intervals = _intervals;
            for (int i = 0; i < intervals.Count; i++)
            {
                var iv = intervals[i];
                var c = iv.FirstCode;
                // Inclusive count: 0x41..0x5A gives 0x5A - 0x41 + 1 = 26 codes.
                var n = iv.LastCode - c + 1;

                // Included codes already present are ignored by the HashSet, so overlapping or
                // repeated inclusions do not double-count.
                if (!iv.Exclude)
                {
                    for (int j = 0; j < n; j++)
                    {
                        set.Add(c + j);
                    }
                }
                else
                {
                    // Removes only codes added by earlier intervals; codes added later by an
                    // inclusion come back.
                    for (int j = 0; j < n; j++)
                    {
                        set.Remove(c + j);
                    }
                }
            }
            // A new set is built on each call; later changes to the intervals do not affect a set
            // already returned.
            return set;
        }

        /// <summary>
        /// Adds an inclusion for the inclusive range; last below first adds nothing. Returns this
        /// for chaining.
        /// </summary>
        public Utf32CodeSet Append(int firstCode, int lastCode)
        {
            if (lastCode >= firstCode)
            {
                _intervals.Add(new Utf32Interval(firstCode, lastCode));
            }
            return this;
        }

        /// <summary>
        /// Adds the block's range from the static table, tagged with the block; value 0 adds
        /// nothing.
        /// </summary>
        public Utf32CodeSet Append(UnicodeBlock unicodeBlock)
        {
            if (unicodeBlock != 0)
            {
                var iv = _unicodeBlocks[(int)unicodeBlock];
                _intervals.Add(Utf32Interval.Create(iv.FirstCode, iv.LastCode, unicodeBlock));
            }
            return this;
        }

        /// <summary>
        /// A call with one block binds to the single-value overload above, so this one handles
        /// arrays and multiple arguments; null adds nothing.
        /// </summary>
        public Utf32CodeSet Append(params UnicodeBlock[] unicodeBlocks)
        {
            if (unicodeBlocks != null)
            {
                for (int i = 0; i < unicodeBlocks.Length; i++)
                {
                    var bl = unicodeBlocks[i];
                    if (bl != 0)
                    {
                        var iv = _unicodeBlocks[(int)bl];
                        _intervals.Add(Utf32Interval.Create(iv.FirstCode, iv.LastCode, bl));
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Adds an exclusion for the inclusive range; it only takes effect against inclusions added
        /// before it. Last below first adds nothing.
        /// </summary>
        public Utf32CodeSet Exclude(int firstCode, int lastCode)
        {
            if (lastCode >= firstCode)
            {
                _intervals.Add(new Utf32Interval(firstCode, lastCode, true));
            }
            return this;
        }

        /// <summary>
        /// Block form of the exclusion; value 0 adds nothing.
        /// </summary>
        public Utf32CodeSet Exclude(UnicodeBlock unicodeBlock)
        {
            if (unicodeBlock != 0)
            {
                var iv = _unicodeBlocks[(int)unicodeBlock];
                _intervals.Add(Utf32Interval.Create(iv.FirstCode, iv.LastCode, unicodeBlock, true));
            }
            return this;
        }

        /// <summary>
        /// Adds one exclusion per block, in array order; null and value 0 add nothing.
        /// </summary>
        public Utf32CodeSet Exclude(params UnicodeBlock[] unicodeBlocks)
        {
            if (unicodeBlocks != null)
            {
                for (int i = 0; i < unicodeBlocks.Length; i++)
                {
                    var bl = unicodeBlocks[i];
                    if (bl != 0)
                    {
                        var iv = _unicodeBlocks[(int)bl];
                        _intervals.Add(Utf32Interval.Create(iv.FirstCode, iv.LastCode, bl, true));
                    }
                }
            }
            return this;
        }
    }

    /// <summary>
    /// One inclusive interval plus a packed int holding the block it came from and whether it
    /// excludes codes.
    /// </summary>
    internal struct Utf32Interval
    {
        /// <summary>
        /// Low 16 bits of _blockEx hold the UnicodeBlock value, so block values must fit in 16
        /// bits.
        /// </summary>
        const int BlockMask = 0xffff;
        /// <summary>
        /// Bit 16 of _blockEx, just above the block bits, marks an exclusion.
        /// </summary>
        const int ExcludeFlag = 0x10000;

        readonly int _firstCode;
        readonly int _lastCode;
        /// <summary>
        /// Zero means an inclusion not tied to any block.
        /// </summary>
        int _blockEx;

        /// <summary>
        /// Inclusion with no block.
        /// </summary>
        public Utf32Interval(int firstCode, int lastCode)
        {
            _firstCode = firstCode;
            _lastCode = lastCode;
            _blockEx = 0;
        }

        /// <summary>
        /// Sets only the flag, so the block part stays 0.
        /// </summary>
        public Utf32Interval(int firstCode, int lastCode, bool exclude)
        {
            _firstCode = firstCode;
            _lastCode = lastCode;
            _blockEx = exclude ? ExcludeFlag : 0;
        }

        /// <summary>
        /// The block value is stored unmasked; a value over 16 bits would spill into the exclude
        /// flag.
        /// </summary>
        internal static Utf32Interval Create(int firstCode, int lastCode, UnicodeBlock unicodeBlock)
        {
            return new Utf32Interval(firstCode, lastCode) { _blockEx = (int)unicodeBlock };
        }

        /// <summary>
        /// Example: block value 5 with exclude set gives 0x10005, read back as block 5 and Exclude
        /// true.
        /// </summary>
        internal static Utf32Interval Create(int firstCode, int lastCode, UnicodeBlock unicodeBlock, bool exclude)
        {
            int v = (int)unicodeBlock;
            if (exclude)
            {
                v |= ExcludeFlag;
            }
            return new Utf32Interval(firstCode, lastCode) { _blockEx = v };
        }

        public int FirstCode { get { return _firstCode; } }
        public int LastCode { get { return _lastCode; } }
        /// <summary>
        /// Masks off the exclude flag, so 0x10005 returns block 5.
        /// </summary>
        public UnicodeBlock UnicodeBlock { get { return (UnicodeBlock)(_blockEx & BlockMask); } }
        /// <summary>
        /// True only when bit 16 is set, whatever the block value.
        /// </summary>
        public bool Exclude { get { return (_blockEx & ExcludeFlag) != 0; } }
    }
}
