namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Defines values for bits in UnicodeRange fields.
    /// </summary>
    internal static class Os2UnicodeRange
    {
        /// <summary>
        /// Basic Latin
        /// </summary>
        public const int BasicLatin = 0;
        /// <summary>
        /// Latin-1 Supplement
        /// </summary>
        public const int Latin1Supplement = 1;
        /// <summary>
        /// Latin Extended-A
        /// </summary>
        public const int LatinExtendedA = 2;
        /// <summary>
        /// Latin Extended-B
        /// </summary>
        public const int LatinExtendedB = 3;
        /// <summary>
        /// IPA Extensions
        /// </summary>
        public const int IPAExtensions = 4;
        /// <summary>
        /// Phonetic Extensions
        /// </summary>
        public const int PhoneticExtensions = 4;
        /// <summary>
        /// Phonetic Extensions Supplement
        /// </summary>
        public const int PhoneticExtensionsSupplement = 4;
        /// <summary>
        /// Spacing Modifier Letters
        /// </summary>
        public const int SpacingModifierLetters = 5;
        /// <summary>
        /// Modifier Tone Letters
        /// </summary>
        public const int ModifierToneLetters = 5;
        /// <summary>
        /// Combining Diacritical Marks
        /// </summary>
        public const int CombiningDiacriticalMarks = 6;
        /// <summary>
        /// Combining Diacritical Marks Supplement
        /// </summary>
        public const int CombiningDiacriticalMarksSupplement = 6;
        /// <summary>
        /// Greek and Coptic
        /// </summary>
        public const int GreekAndCoptic = 7;
        /// <summary>
        /// Coptic
        /// </summary>
        public const int Coptic = 8;
        /// <summary>
        /// Cyrillic
        /// </summary>
        public const int Cyrillic = 9;
        /// <summary>
        /// Cyrillic Supplement
        /// </summary>
        public const int CyrillicSupplement = 9;
        /// <summary>
        /// Cyrillic Extended-A
        /// </summary>
        public const int CyrillicExtendedA = 9;
        /// <summary>
        /// Cyrillic Extended-B
        /// </summary>
        public const int CyrillicExtendedB = 9;
        /// <summary>
        /// Armenian
        /// </summary>
        public const int Armenian = 10;
        /// <summary>
        /// Hebrew
        /// </summary>
        public const int Hebrew = 11;
        /// <summary>
        /// Vai
        /// </summary>
        public const int Vai = 12;
        /// <summary>
        /// Arabic
        /// </summary>
        public const int Arabic = 13;
        /// <summary>
        /// Arabic Supplement
        /// </summary>
        public const int ArabicSupplement = 13;
        /// <summary>
        /// NKo
        /// </summary>
        public const int NKo = 14;
        /// <summary>
        /// Devanagari
        /// </summary>
        public const int Devanagari = 15;
        /// <summary>
        /// Bengali
        /// </summary>
        public const int Bengali = 16;
        /// <summary>
        /// Gurmukhi
        /// </summary>
        public const int Gurmukhi = 17;
        /// <summary>
        /// Gujarati
        /// </summary>
        public const int Gujarati = 18;
        /// <summary>
        /// Oriya
        /// </summary>
        public const int Oriya = 19;
        /// <summary>
        /// Tamil
        /// </summary>
        public const int Tamil = 20;
        /// <summary>
        /// Telugu
        /// </summary>
        public const int Telugu = 21;
        /// <summary>
        /// Kannada
        /// </summary>
        public const int Kannada = 22;
        /// <summary>
        /// Malayalam
        /// </summary>
        public const int Malayalam = 23;
        /// <summary>
        /// Thai
        /// </summary>
        public const int Thai = 24;
        /// <summary>
        /// Lao
        /// </summary>
        public const int Lao = 25;
        /// <summary>
        /// Georgian
        /// </summary>
        public const int Georgian = 26;
        /// <summary>
        /// Georgian Supplement
        /// </summary>
        public const int GeorgianSupplement = 26;
        /// <summary>
        /// Balinese
        /// </summary>
        public const int Balinese = 27;
        /// <summary>
        /// Hangul Jamo
        /// </summary>
        public const int HangulJamo = 28;
        /// <summary>
        /// Latin Extended Additional
        /// </summary>
        public const int LatinExtendedAdditional = 29;
        /// <summary>
        /// Latin Extended-C
        /// </summary>
        public const int LatinExtendedC = 29;
        /// <summary>
        /// Latin Extended-D
        /// </summary>
        public const int LatinExtendedD = 29;
        /// <summary>
        /// Greek Extended
        /// </summary>
        public const int GreekExtended = 30;
        /// <summary>
        /// General Punctuation
        /// </summary>
        public const int GeneralPunctuation = 31;
        /// <summary>
        /// Supplemental Punctuation
        /// </summary>
        public const int SupplementalPunctuation = 31;
        /// <summary>
        /// Superscripts And Subscripts
        /// </summary>
        public const int SuperscriptsAndSubscripts = 32;
        /// <summary>
        /// Currency Symbols
        /// </summary>
        public const int CurrencySymbols = 33;
        /// <summary>
        /// Combining Diacritical Marks For Symbols
        /// </summary>
        public const int CombiningDiacriticalMarksForSymbols = 34;
        /// <summary>
        /// Letterlike Symbols
        /// </summary>
        public const int LetterlikeSymbols = 35;
        /// <summary>
        /// Number Forms
        /// </summary>
        public const int NumberForms = 36;
        /// <summary>
        /// Arrows
        /// </summary>
        public const int Arrows = 37;
        /// <summary>
        /// Supplemental Arrows-A
        /// </summary>
        public const int SupplementalArrowsA = 37;
        /// <summary>
        /// Supplemental Arrows-B
        /// </summary>
        public const int SupplementalArrowsB = 37;
        /// <summary>
        /// Miscellaneous Symbols and Arrows
        /// </summary>
        public const int MiscellaneousSymbolsAndArrows = 37;
        /// <summary>
        /// Mathematical Operators
        /// </summary>
        public const int MathematicalOperators = 38;
        /// <summary>
        /// Supplemental Mathematical Operators
        /// </summary>
        public const int SupplementalMathematicalOperators = 38;
        /// <summary>
        /// Miscellaneous Mathematical Symbols-A
        /// </summary>
        public const int MiscellaneousMathematicalSymbolsA = 38;
        /// <summary>
        /// Miscellaneous Mathematical Symbols-B
        /// </summary>
        public const int MiscellaneousMathematicalSymbolsB = 38;
        /// <summary>
        /// Miscellaneous Technical
        /// </summary>
        public const int MiscellaneousTechnical = 39;
        /// <summary>
        /// Control Pictures
        /// </summary>
        public const int ControlPictures = 40;
        /// <summary>
        /// Optical Character Recognition
        /// </summary>
        public const int OpticalCharacterRecognition = 41;
        /// <summary>
        /// Enclosed Alphanumerics
        /// </summary>
        public const int EnclosedAlphanumerics = 42;
        /// <summary>
        /// Box Drawing
        /// </summary>
        public const int BoxDrawing = 43;
        /// <summary>
        /// Block Elements
        /// </summary>
        public const int BlockElements = 44;
        /// <summary>
        /// Geometric Shapes
        /// </summary>
        public const int GeometricShapes = 45;
        /// <summary>
        /// Miscellaneous Symbols
        /// </summary>
        public const int MiscellaneousSymbols = 46;
        /// <summary>
        /// Dingbats
        /// </summary>
        public const int Dingbats = 47;
        /// <summary>
        /// CJK Symbols And Punctuation
        /// </summary>
        public const int CJKSymbolsAndPunctuation = 48;
        /// <summary>
        /// Hiragana
        /// </summary>
        public const int Hiragana = 49;
        /// <summary>
        /// Katakana
        /// </summary>
        public const int Katakana = 50;
        /// <summary>
        /// Katakana Phonetic Extensions
        /// </summary>
        public const int KatakanaPhoneticExtensions = 50;
        /// <summary>
        /// Bopomofo
        /// </summary>
        public const int Bopomofo = 51;
        /// <summary>
        /// Bopomofo Extended
        /// </summary>
        public const int BopomofoExtended = 51;
        /// <summary>
        /// Hangul Compatibility Jamo
        /// </summary>
        public const int HangulCompatibilityJamo = 52;
        /// <summary>
        /// Phags-pa
        /// </summary>
        public const int PhagsPa = 53;
        /// <summary>
        /// Enclosed CJK Letters And Months
        /// </summary>
        public const int EnclosedCJKLettersAndMonths = 54;
        /// <summary>
        /// CJK Compatibility
        /// </summary>
        public const int CJKCompatibility = 55;
        /// <summary>
        /// Hangul Syllables
        /// </summary>
        public const int HangulSyllables = 56;
        /// <summary>
        /// Non-Plane 0
        /// </summary>
        public const int NonPlane0 = 57;
        /// <summary>
        /// Phoenician
        /// </summary>
        public const int Phoenician = 58;
        /// <summary>
        /// CJK Unified Ideographs
        /// </summary>
        public const int CJKUnifiedIdeographs = 59;
        /// <summary>
        /// CJK Radicals Supplement
        /// </summary>
        public const int CJKRadicalsSupplement = 59;
        /// <summary>
        /// Kangxi Radicals
        /// </summary>
        public const int KangxiRadicals = 59;
        /// <summary>
        /// Ideographic Description Characters
        /// </summary>
        public const int IdeographicDescriptionCharacters = 59;
        /// <summary>
        /// CJK Unified Ideographs Extension A
        /// </summary>
        public const int CJKUnifiedIdeographsExtensionA = 59;
        /// <summary>
        /// CJK Unified Ideographs Extension B
        /// </summary>
        public const int CJKUnifiedIdeographsExtensionB = 59;
        /// <summary>
        /// Kanbun
        /// </summary>
        public const int Kanbun = 59;
        /// <summary>
        /// Private Use Area (plane 0)
        /// </summary>
        public const int PrivateUseAreaPlane0 = 60;
        /// <summary>
        /// CJK Strokes
        /// </summary>
        public const int CJKStrokes = 61;
        /// <summary>
        /// CJK Compatibility Ideographs
        /// </summary>
        public const int CJKCompatibilityIdeographs = 61;
        /// <summary>
        /// CJK Compatibility Ideographs Supplement
        /// </summary>
        public const int CJKCompatibilityIdeographsSupplement = 61;
        /// <summary>
        /// Alphabetic Presentation Forms
        /// </summary>
        public const int AlphabeticPresentationForms = 62;
        /// <summary>
        /// Arabic Presentation Forms-A
        /// </summary>
        public const int ArabicPresentationFormsA = 63;
        /// <summary>
        /// Combining Half Marks
        /// </summary>
        public const int CombiningHalfMarks = 64;
        /// <summary>
        /// Vertical Forms
        /// </summary>
        public const int VerticalForms = 65;
        /// <summary>
        /// CJK Compatibility Forms
        /// </summary>
        public const int CJKCompatibilityForms = 65;
        /// <summary>
        /// Small Form Variants
        /// </summary>
        public const int SmallFormVariants = 66;
        /// <summary>
        /// Arabic Presentation Forms-B
        /// </summary>
        public const int ArabicPresentationFormsB = 67;
        /// <summary>
        /// Halfwidth And Fullwidth Forms
        /// </summary>
        public const int HalfwidthAndFullwidthForms = 68;
        /// <summary>
        /// Specials
        /// </summary>
        public const int Specials = 69;
        /// <summary>
        /// Tibetan
        /// </summary>
        public const int Tibetan = 70;
        /// <summary>
        /// Syriac
        /// </summary>
        public const int Syriac = 71;
        /// <summary>
        /// Thaana
        /// </summary>
        public const int Thaana = 72;
        /// <summary>
        /// Sinhala
        /// </summary>
        public const int Sinhala = 73;
        /// <summary>
        /// Myanmar
        /// </summary>
        public const int Myanmar = 74;
        /// <summary>
        /// Ethiopic
        /// </summary>
        public const int Ethiopic = 75;
        /// <summary>
        /// Ethiopic Supplement
        /// </summary>
        public const int EthiopicSupplement = 75;
        /// <summary>
        /// Ethiopic Extended
        /// </summary>
        public const int EthiopicExtended = 75;
        /// <summary>
        /// Cherokee
        /// </summary>
        public const int Cherokee = 76;
        /// <summary>
        /// Unified Canadian Aboriginal Syllabics
        /// </summary>
        public const int UnifiedCanadianAboriginalSyllabics = 77;
        /// <summary>
        /// Ogham
        /// </summary>
        public const int Ogham = 78;
        /// <summary>
        /// Runic
        /// </summary>
        public const int Runic = 79;
        /// <summary>
        /// Khmer
        /// </summary>
        public const int Khmer = 80;
        /// <summary>
        /// Khmer Symbols
        /// </summary>
        public const int KhmerSymbols = 80;
        /// <summary>
        /// Mongolian
        /// </summary>
        public const int Mongolian = 81;
        /// <summary>
        /// Braille Patterns
        /// </summary>
        public const int BraillePatterns = 82;
        /// <summary>
        /// Yi Syllables
        /// </summary>
        public const int YiSyllables = 83;
        /// <summary>
        /// Yi Radicals
        /// </summary>
        public const int YiRadicals = 83;
        /// <summary>
        /// Tagalog
        /// </summary>
        public const int Tagalog = 84;
        /// <summary>
        /// Hanunoo
        /// </summary>
        public const int Hanunoo = 84;
        /// <summary>
        /// Buhid
        /// </summary>
        public const int Buhid = 84;
        /// <summary>
        /// Tagbanwa
        /// </summary>
        public const int Tagbanwa = 84;
        /// <summary>
        /// Old Italic
        /// </summary>
        public const int OldItalic = 85;
        /// <summary>
        /// Gothic
        /// </summary>
        public const int Gothic = 86;
        /// <summary>
        /// Deseret
        /// </summary>
        public const int Deseret = 87;
        /// <summary>
        /// Byzantine Musical Symbols
        /// </summary>
        public const int ByzantineMusicalSymbols = 88;
        /// <summary>
        /// Musical Symbols
        /// </summary>
        public const int MusicalSymbols = 88;
        /// <summary>
        /// Ancient Greek Musical Notation
        /// </summary>
        public const int AncientGreekMusicalNotation = 88;
        /// <summary>
        /// Mathematical Alphanumeric Symbols
        /// </summary>
        public const int MathematicalAlphanumericSymbols = 89;
        /// <summary>
        /// Private Use (plane 15)
        /// </summary>
        public const int PrivateUsePlane15 = 90;
        /// <summary>
        /// Private Use (plane 16)
        /// </summary>
        public const int PrivateUsePlane16 = 90;
        /// <summary>
        /// Variation Selectors
        /// </summary>
        public const int VariationSelectors = 91;
        /// <summary>
        /// Variation Selectors Supplement
        /// </summary>
        public const int VariationSelectorsSupplement = 91;
        /// <summary>
        /// Tags
        /// </summary>
        public const int Tags = 92;
        /// <summary>
        /// Limbu
        /// </summary>
        public const int Limbu = 93;
        /// <summary>
        /// Tai Le
        /// </summary>
        public const int TaiLe = 94;
        /// <summary>
        /// New Tai Lue
        /// </summary>
        public const int NewTaiLue = 95;
        /// <summary>
        /// Buginese
        /// </summary>
        public const int Buginese = 96;
        /// <summary>
        /// Glagolitic
        /// </summary>
        public const int Glagolitic = 97;
        /// <summary>
        /// Tifinagh
        /// </summary>
        public const int Tifinagh = 98;
        /// <summary>
        /// Yijing Hexagram Symbols
        /// </summary>
        public const int YijingHexagramSymbols = 99;
        /// <summary>
        /// Syloti Nagri
        /// </summary>
        public const int SylotiNagri = 100;
        /// <summary>
        /// Linear B Syllabary
        /// </summary>
        public const int LinearBSyllabary = 101;
        /// <summary>
        /// Linear B Ideograms
        /// </summary>
        public const int LinearBIdeograms = 101;
        /// <summary>
        /// Aegean Numbers
        /// </summary>
        public const int AegeanNumbers = 101;
        /// <summary>
        /// Ancient Greek Numbers
        /// </summary>
        public const int AncientGreekNumbers = 102;
        /// <summary>
        /// Ugaritic
        /// </summary>
        public const int Ugaritic = 103;
        /// <summary>
        /// Old Persian
        /// </summary>
        public const int OldPersian = 104;
        /// <summary>
        /// Shavian
        /// </summary>
        public const int Shavian = 105;
        /// <summary>
        /// Osmanya
        /// </summary>
        public const int Osmanya = 106;
        /// <summary>
        /// Cypriot Syllabary
        /// </summary>
        public const int CypriotSyllabary = 107;
        /// <summary>
        /// Kharoshthi
        /// </summary>
        public const int Kharoshthi = 108;
        /// <summary>
        /// Tai Xuan Jing Symbols
        /// </summary>
        public const int TaiXuanJingSymbols = 109;
        /// <summary>
        /// Cuneiform
        /// </summary>
        public const int Cuneiform = 110;
        /// <summary>
        /// Cuneiform Numbers And Punctuation
        /// </summary>
        public const int CuneiformNumbersAndPunctuation = 110;
        /// <summary>
        /// Counting Rod Numerals
        /// </summary>
        public const int CountingRodNumerals = 111;
        /// <summary>
        /// Sundanese
        /// </summary>
        public const int Sundanese = 112;
        /// <summary>
        /// Lepcha
        /// </summary>
        public const int Lepcha = 113;
        /// <summary>
        /// Ol Chiki
        /// </summary>
        public const int OlChiki = 114;
        /// <summary>
        /// Saurashtra
        /// </summary>
        public const int Saurashtra = 115;
        /// <summary>
        /// Kayah Li
        /// </summary>
        public const int KayahLi = 116;
        /// <summary>
        /// Rejang
        /// </summary>
        public const int Rejang = 117;
        /// <summary>
        /// Cham
        /// </summary>
        public const int Cham = 118;
        /// <summary>
        /// Ancient Symbols
        /// </summary>
        public const int AncientSymbols = 119;
        /// <summary>
        /// Phaistos Disc
        /// </summary>
        public const int PhaistosDisc = 120;
        /// <summary>
        /// Carian
        /// </summary>
        public const int Carian = 121;
        /// <summary>
        /// Lycian
        /// </summary>
        public const int Lycian = 121;
        /// <summary>
        /// Lydian
        /// </summary>
        public const int Lydian = 121;
        /// <summary>
        /// Domino Tiles
        /// </summary>
        public const int DominoTiles = 122;
        /// <summary>
        /// Mahjong Tiles
        /// </summary>
        public const int MahjongTiles = 122;
    }
}
