namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Refers to ISO 15924 Script Code values.
    /// </summary>
    internal enum ScriptCode : short
    {
        /// <summary>
        /// Code for inherited script.
        /// </summary>
        Inherited = 994,
        /// <summary>
        /// Code for undetermined script.
        /// </summary>
        Common = 998,
        /// <summary>
        /// Code for uncoded script.
        /// </summary>
        Unknown = 999,
        /// <summary>
        /// Adlam.
        /// </summary>
        Adlm = 166,
        /// <summary>
        /// Afaka.
        /// </summary>
        Afak = 439,
        /// <summary>
        /// Caucasian Albanian.
        /// </summary>
        Aghb = 239,
        /// <summary>
        /// Ahom, Tai Ahom.
        /// </summary>
        Ahom = 338,
        /// <summary>
        /// Arabic.
        /// </summary>
        Arab = 160,
        /// <summary>
        /// Arabic (Nastaliq variant).
        /// </summary>
        Aran = 161,
        /// <summary>
        /// Imperial Aramaic.
        /// </summary>
        Armi = 124,
        /// <summary>
        /// Armenian.
        /// </summary>
        Armn = 230,
        /// <summary>
        /// Avestan.
        /// </summary>
        Avst = 134,
        /// <summary>
        /// Balinese.
        /// </summary>
        Bali = 360,
        /// <summary>
        /// Bamum, Bamum Script.
        /// </summary>
        Bamu = 435,
        /// <summary>
        /// Bassa Vah.
        /// </summary>
        Bass = 259,
        /// <summary>
        /// Batak, Batak Script.
        /// </summary>
        Batk = 365,
        /// <summary>
        /// Bengali (Bangla script).
        /// </summary>
        Beng = 325,
        /// <summary>
        /// Bhaiksuki.
        /// </summary>
        Bhks = 334,
        /// <summary>
        /// Blissymbols, Blissymbolics, Bliss.
        /// </summary>
        Blis = 550,
        /// <summary>
        /// Bopomofo (Mandarin Chinese script).
        /// </summary>
        Bopo = 285,
        /// <summary>
        /// Brahmi, Brahmi Script.
        /// </summary>
        Brah = 300,
        /// <summary>
        /// Braille, Braille Script.
        /// </summary>
        Brai = 570,
        /// <summary>
        /// Buginese, Lontara: Makasar, Bima.
        /// </summary>
        Bugi = 367,
        /// <summary>
        /// Buhid.
        /// </summary>
        Buhd = 372,
        /// <summary>
        /// Chakma.
        /// </summary>
        Cakm = 349,
        /// <summary>
        /// Canadian Aboriginal Syllabic (including Inuktikut).
        /// </summary>
        Cans = 440,
        /// <summary>
        /// Carian refers to a written form of the Carian language.
        /// </summary>
        Cari = 201,
        /// <summary>
        /// Cham writes Cham language.
        /// </summary>
        Cham = 358,
        /// <summary>
        /// Cherokee.
        /// </summary>
        Cher = 445,
        /// <summary>
        /// Cirth.
        /// </summary>
        Cirt = 291,
        /// <summary>
        /// Coptic Egypt to 16th–17th Century.
        /// </summary>
        Copt = 204,
        /// <summary>
        /// Cypro-Minoan.
        /// </summary>
        Cpmn = 402,
        /// <summary>
        /// Cypriot.
        /// </summary>
        Cprt = 403,
        /// <summary>
        /// Cyrillic.
        /// </summary>
        Cyrl = 220,
        /// <summary>
        /// Cyrillic (Old Church Slavonic variant).
        /// </summary>
        Cyrs = 221,
        /// <summary>
        /// Devanagari (Nagari, Nagri).
        /// </summary>
        Deva = 315,
        /// <summary>
        /// Dogra (alternative name Dogari).
        /// </summary>
        Dogr = 328,
        /// <summary>
        /// Deseret (Mormon).
        /// </summary>
        Dsrt = 250,
        /// <summary>
        /// Duployan (shorthand writing system).
        /// </summary>
        Dupl = 755,
        /// <summary>
        /// Egyptian demotic (cursive) script.
        /// </summary>
        Egyd = 70,
        /// <summary>
        /// Egyptian hieratic (cursive) script.
        /// </summary>
        Egyh = 60,
        /// <summary>
        /// Egyptian hieroglyphs.
        /// </summary>
        Egyp = 50,
        /// <summary>
        /// Elbasan.
        /// </summary>
        Elba = 226,
        /// <summary>
        /// Elymaic.
        /// </summary>
        Elym = 128,
        /// <summary>
        /// Ethiopic (Geʻez).
        /// </summary>
        Ethi = 430,
        /// <summary>
        /// Khutsuri (Asomtavruli and Nuskhuri).
        /// </summary>
        Geok = 241,
        /// <summary>
        /// Georgian (Mkhedruli and Mtavruli).
        /// </summary>
        Geor = 240,
        /// <summary>
        /// Glagolitic.
        /// </summary>
        Glag = 225,
        /// <summary>
        /// Gunjala Gondi.
        /// </summary>
        Gong = 312,
        /// <summary>
        /// Masaram Gondi.
        /// </summary>
        Gonm = 313,
        /// <summary>
        /// Gothic.
        /// </summary>
        Goth = 206,
        /// <summary>
        /// Grantha.
        /// </summary>
        Gran = 343,
        /// <summary>
        /// Greek.
        /// </summary>
        Grek = 200,
        /// <summary>
        /// Gujarati.
        /// </summary>
        Gujr = 320,
        /// <summary>
        /// Gurmukhi.
        /// </summary>
        Guru = 310,
        /// <summary>
        /// Han with Bopomofo (alias for Han + Bopomofo).
        /// </summary>
        Hanb = 503,
        /// <summary>
        /// Hangul (Hangŭl, Hangeul).
        /// </summary>
        Hang = 286,
        /// <summary>
        /// Han (Hanzi, Kanji, Hanja).
        /// </summary>
        Hani = 500,
        /// <summary>
        /// Hanunoo (Hanunóo).
        /// </summary>
        Hano = 371,
        /// <summary>
        /// Han (Simplified variant).
        /// </summary>
        Hans = 501,
        /// <summary>
        /// Han (Traditional variant).
        /// </summary>
        Hant = 502,
        /// <summary>
        /// Hatran.
        /// </summary>
        Hatr = 127,
        /// <summary>
        /// Hebrew.
        /// </summary>
        Hebr = 125,
        /// <summary>
        /// Hiragana.
        /// </summary>
        Hira = 410,
        /// <summary>
        /// Anatolian Hieroglyphs (Luwian Hieroglyphs, Hittite Hieroglyphs).
        /// </summary>
        Hluw = 80,
        /// <summary>
        /// Pahawh Hmong.
        /// </summary>
        Hmng = 450,
        /// <summary>
        /// Nyiakeng Puachue Hmong.
        /// </summary>
        Hmnp = 451,
        /// <summary>
        /// Hiragana + Katakana.
        /// </summary>
        Hrkt = 412,
        /// <summary>
        /// Old Hungarian (Hungarian Runic).
        /// </summary>
        Hung = 176,
        /// <summary>
        /// Indus (Harappan).
        /// </summary>
        Inds = 610,
        /// <summary>
        /// Old Italic (Etruscan, Oscan, etc.).
        /// </summary>
        Ital = 210,
        /// <summary>
        /// Jamo (alias for Jamo subset of Hangul).
        /// </summary>
        Jamo = 284,
        /// <summary>
        /// Javanese.
        /// </summary>
        Java = 361,
        /// <summary>
        /// Japanese (alias for Han + Hiragana + Katakana).
        /// </summary>
        Jpan = 413,
        /// <summary>
        /// Jurchen.
        /// </summary>
        Jurc = 510,
        /// <summary>
        /// Kayah Li.
        /// </summary>
        Kali = 357,
        /// <summary>
        /// Katakana.
        /// </summary>
        Kana = 411,
        /// <summary>
        /// Kharoshthi.
        /// </summary>
        Khar = 305,
        /// <summary>
        /// Khmer.
        /// </summary>
        Khmr = 355,
        /// <summary>
        /// Khojki.
        /// </summary>
        Khoj = 322,
        /// <summary>
        /// Khitan large script.
        /// </summary>
        Kitl = 505,
        /// <summary>
        /// Khitan small script.
        /// </summary>
        Kits = 288,
        /// <summary>
        /// Kannada.
        /// </summary>
        Knda = 345,
        /// <summary>
        /// Korean (alias for Hangul + Han).
        /// </summary>
        Kore = 287,
        /// <summary>
        /// Kpelle.
        /// </summary>
        Kpel = 436,
        /// <summary>
        /// Kaithi.
        /// </summary>
        Kthi = 317,
        /// <summary>
        /// Tai Tham (Lanna).
        /// </summary>
        Lana = 351,
        /// <summary>
        /// Lao.
        /// </summary>
        Laoo = 356,
        /// <summary>
        /// Latin (Fraktur variant).
        /// </summary>
        Latf = 217,
        /// <summary>
        /// Latin (Gaelic variant).
        /// </summary>
        Latg = 216,
        /// <summary>
        /// Latin.
        /// </summary>
        Latn = 215,
        /// <summary>
        /// Leke, Leco (Boli).
        /// </summary>
        Leke = 364,
        /// <summary>
        /// Lepcha (Róng).
        /// </summary>
        Lepc = 335,
        /// <summary>
        /// Limbu.
        /// </summary>
        Limb = 336,
        /// <summary>
        /// Linear A.
        /// </summary>
        Lina = 400,
        /// <summary>
        /// Linear B.
        /// </summary>
        Linb = 401,
        /// <summary>
        /// Lisu (Fraser).
        /// </summary>
        Lisu = 399,
        /// <summary>
        /// Loma.
        /// </summary>
        Loma = 437,
        /// <summary>
        /// Lycian.
        /// </summary>
        Lyci = 202,
        /// <summary>
        /// Lydian.
        /// </summary>
        Lydi = 116,
        /// <summary>
        /// Mahajani.
        /// </summary>
        Mahj = 314,
        /// <summary>
        /// Makasar.
        /// </summary>
        Maka = 366,
        /// <summary>
        /// Mandaic, Mandaean.
        /// </summary>
        Mand = 140,
        /// <summary>
        /// Manichaean.
        /// </summary>
        Mani = 139,
        /// <summary>
        /// Marchen.
        /// </summary>
        Marc = 332,
        /// <summary>
        /// Mathematical notation.
        /// </summary>
        Math = 995,
        /// <summary>
        /// Mayan hieroglyphs.
        /// </summary>
        Maya = 90,
        /// <summary>
        /// Medefaidrin (Oberi Okaime, Oberi Ɔkaimɛ).
        /// </summary>
        Medf = 265,
        /// <summary>
        /// Mende Kikakui.
        /// </summary>
        Mend = 438,
        /// <summary>
        /// Meroitic Cursive.
        /// </summary>
        Merc = 101,
        /// <summary>
        /// Meroitic Hieroglyphs.
        /// </summary>
        Mero = 100,
        /// <summary>
        /// Malayalam.
        /// </summary>
        Mlym = 347,
        /// <summary>
        /// Modi.
        /// </summary>
        Modi = 324,
        /// <summary>
        /// Mongolian.
        /// </summary>
        Mong = 145,
        /// <summary>
        /// Moon (Moon code, Moon script, Moon type).
        /// </summary>
        Moon = 218,
        /// <summary>
        /// Mro, Mru.
        /// </summary>
        Mroo = 264,
        /// <summary>
        /// Meitei Mayek (Meithei, Meetei).
        /// </summary>
        Mtei = 337,
        /// <summary>
        /// Multani.
        /// </summary>
        Mult = 323,
        /// <summary>
        /// Myanmar (Burmese).
        /// </summary>
        Mymr = 350,
        /// <summary>
        /// Nandinagari.
        /// </summary>
        Nand = 311,
        /// <summary>
        /// Old North Arabian (Ancient North Arabian).
        /// </summary>
        Narb = 106,
        /// <summary>
        /// Nabataean.
        /// </summary>
        Nbat = 159,
        /// <summary>
        /// Newa, Newar, Newari, Nepāla lipi.
        /// </summary>
        Newa = 333,
        /// <summary>
        /// Naxi Dongba (na²¹ɕi³³ to³³ba²¹, Nakhi Tomba).
        /// </summary>
        Nkdb = 85,
        /// <summary>
        /// Naxi Geba (na²¹ɕi³³ gє²¹ba²¹, 'Na-'Khi ²Ggŏ-¹baw, Nakhi Geba).
        /// </summary>
        Nkgb = 420,
        /// <summary>
        /// N’Ko (Nqo).
        /// </summary>
        Nkoo = 165,
        /// <summary>
        /// Nüshu.
        /// </summary>
        Nshu = 499,
        /// <summary>
        /// Ogham.
        /// </summary>
        Ogam = 212,
        /// <summary>
        /// Ol Chiki (Ol Cemet’, Ol, Santali).
        /// </summary>
        Olck = 261,
        /// <summary>
        /// Old Turkic, Orkhon Runic.
        /// </summary>
        Orkh = 175,
        /// <summary>
        /// Oriya (Oriya, Odia, Kalinga).
        /// </summary>
        Orya = 327,
        /// <summary>
        /// Osage.
        /// </summary>
        Osge = 219,
        /// <summary>
        /// Osmanya.
        /// </summary>
        Osma = 260,
        /// <summary>
        /// Palmyrene.
        /// </summary>
        Palm = 126,
        /// <summary>
        /// Pau Cin Hau.
        /// </summary>
        Pauc = 263,
        /// <summary>
        /// Old Permic.
        /// </summary>
        Perm = 227,
        /// <summary>
        /// Phags-pa.
        /// </summary>
        Phag = 331,
        /// <summary>
        /// Inscriptional Pahlavi.
        /// </summary>
        Phli = 131,
        /// <summary>
        /// Psalter Pahlavi.
        /// </summary>
        Phlp = 132,
        /// <summary>
        /// Book Pahlavi.
        /// </summary>
        Phlv = 133,
        /// <summary>
        /// Phoenician.
        /// </summary>
        Phnx = 115,
        /// <summary>
        /// Klingon.
        /// </summary>
        Piqd = 293,
        /// <summary>
        /// Miao (Pollard).
        /// </summary>
        Plrd = 282,
        /// <summary>
        /// Inscriptional Parthian.
        /// </summary>
        Prti = 130,
        /// <summary>
        /// Private use, start.
        /// </summary>
        Qaaa = 900,
        /// <summary>
        /// Private use, end.
        /// </summary>
        Qabx = 949,
        /// <summary>
        /// Rejang (Redjang, Kaganga).
        /// </summary>
        Rjng = 363,
        /// <summary>
        /// Hanifi Rohingya.
        /// </summary>
        Rohg = 167,
        /// <summary>
        /// Rongorongo.
        /// </summary>
        Roro = 620,
        /// <summary>
        /// Runic.
        /// </summary>
        Runr = 211,
        /// <summary>
        /// Samaritan.
        /// </summary>
        Samr = 123,
        /// <summary>
        /// Sarati.
        /// </summary>
        Sara = 292,
        /// <summary>
        /// Old South Arabian.
        /// </summary>
        Sarb = 105,
        /// <summary>
        /// Saurashtra.
        /// </summary>
        Saur = 344,
        /// <summary>
        /// SignWriting.
        /// </summary>
        Sgnw = 95,
        /// <summary>
        /// Shavian (Shaw).
        /// </summary>
        Shaw = 281,
        /// <summary>
        /// Sharada, Śāradā.
        /// </summary>
        Shrd = 319,
        /// <summary>
        /// Shuishu.
        /// </summary>
        Shui = 530,
        /// <summary>
        /// Siddham, Siddhaṃ, Siddhamātṛkā.
        /// </summary>
        Sidd = 302,
        /// <summary>
        /// Khudawadi, Sindhi.
        /// </summary>
        Sind = 318,
        /// <summary>
        /// Sinhala, Sinhalese.
        /// </summary>
        Sinh = 348,
        /// <summary>
        /// Sogdian.
        /// </summary>
        Sogd = 141,
        /// <summary>
        /// Old Sogdian.
        /// </summary>
        Sogo = 142,
        /// <summary>
        /// Sora Sompeng.
        /// </summary>
        Sora = 398,
        /// <summary>
        /// Soyombo.
        /// </summary>
        Soyo = 329,
        /// <summary>
        /// Sundanese (Sunda, Old Sundanese).
        /// </summary>
        Sund = 362,
        /// <summary>
        /// Syloti Nagri.
        /// </summary>
        Sylo = 316,
        /// <summary>
        /// Syriac.
        /// </summary>
        Syrc = 135,
        /// <summary>
        /// Estrangelo Syriac.
        /// </summary>
        Syre = 138,
        /// <summary>
        /// Western Syriac (Serṭā).
        /// </summary>
        Syrj = 137,
        /// <summary>
        /// Eastern Syriac (Madnḥāyā).
        /// </summary>
        Syrn = 136,
        /// <summary>
        /// Tagbanwa.
        /// </summary>
        Tagb = 373,
        /// <summary>
        /// Takri (Takkri, Ṭāṅkrī).
        /// </summary>
        Takr = 321,
        /// <summary>
        /// Tai Le.
        /// </summary>
        Tale = 353,
        /// <summary>
        /// New Tai Lue (derivative of Tai Le).
        /// </summary>
        Talu = 354,
        /// <summary>
        /// Tamil.
        /// </summary>
        Taml = 346,
        /// <summary>
        /// Tangut (Tangut Hanja).
        /// </summary>
        Tang = 520,
        /// <summary>
        /// Tai Viet.
        /// </summary>
        Tavt = 359,
        /// <summary>
        /// Telugu.
        /// </summary>
        Telu = 340,
        /// <summary>
        /// Tengwar.
        /// </summary>
        Teng = 290,
        /// <summary>
        /// Tifinagh.
        /// </summary>
        Tfng = 120,
        /// <summary>
        /// Tagalog.
        /// </summary>
        Tglg = 370,
        /// <summary>
        /// Thaana.
        /// </summary>
        Thaa = 170,
        /// <summary>
        /// Thai.
        /// </summary>
        Thai = 352,
        /// <summary>
        /// Tibetan.
        /// </summary>
        Tibt = 330,
        /// <summary>
        /// Tirhuta.
        /// </summary>
        Tirh = 326,
        /// <summary>
        /// Ugaritic.
        /// </summary>
        Ugar = 40,
        /// <summary>
        /// Vai.
        /// </summary>
        Vaii = 470,
        /// <summary>
        /// Visible Speech.
        /// </summary>
        Visp = 280,
        /// <summary>
        /// Warang Citi (Varang Kshiti).
        /// </summary>
        Wara = 262,
        /// <summary>
        /// Wancho.
        /// </summary>
        Wcho = 283,
        /// <summary>
        /// Woleai.
        /// </summary>
        Wole = 480,
        /// <summary>
        /// Old Persian.
        /// </summary>
        Xpeo = 30,
        /// <summary>
        /// Cuneiform, Sumero-Akkadian.
        /// </summary>
        Xsux = 20,
        /// <summary>
        /// Yi.
        /// </summary>
        Yiii = 460,
        /// <summary>
        /// Zanabazar Square (Zanabazarin Dörböljin Useg, Xewtee Dörböljin Bicig, Horizontal Square Script).
        /// </summary>
        Zanb = 339,
        /// <summary>
        /// Code for inherited script.
        /// </summary>
        Zinh = Inherited,
        /// <summary>
        /// Mathematical notation.
        /// </summary>
        Zmth = Math,
        /// <summary>
        /// Symbols (Emoji variant).
        /// </summary>
        Zsye = 993,
        /// <summary>
        /// Symbols (Unicode Symbols property).
        /// </summary>
        Zsym = 996,
        /// <summary>
        /// Code for unwritten documents.
        /// </summary>
        Zxxx = 997,
        /// <summary>
        /// Code for undetermined script.
        /// </summary>
        Zyyy = Common,
        /// <summary>
        /// Code for uncoded script.
        /// </summary>
        Zzzz = Unknown
    }
}
