/*
 * Holds Windows language IDs (LCIDs), the kind used in platform 3 records of the OpenType name
 * table. Each value packs a primary language into its low 10 bits and a sublanguage into the bits
 * above. Regional variants of one language therefore share their low byte, as the Arabic, English,
 * Spanish and Sami groups below show.
 */
namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// The constants are int even though every ID fits in 16 bits. Because they are const, their
	/// values are compiled into the code that uses them, so changing one means rebuilding that
	/// code.
	/// </summary>
	static class WindowsLanguageID
	{
		/// <summary>
		/// Entries are sorted by name, not by value, so neighbours in the list need not be close in
		/// number.
		/// </summary>
		public const int Afrikaans = 0x0436;
		public const int Albanian = 0x041C;
		public const int Alsatian = 0x0484;
		public const int Amharic = 0x045E;
		/// <summary>
		/// All Arabic variants end in 0x01 and differ only in sublanguage: 0x0401 gives sublanguage
		/// 1 (0x0401 &gt;&gt; 10), while 0x3C01 gives 15, since 0x3C01 is 15 × 0x400 + 0x01.
		/// </summary>
		public const int ArabicAlgeria = 0x1401;
		public const int ArabicBahrain = 0x3C01;
		public const int ArabicEgypt = 0x0C01;
		public const int ArabicIraq = 0x0801;
		public const int ArabicJordan = 0x2C01;
		public const int ArabicKuwait = 0x3401;
		public const int ArabicLebanon = 0x3001;
		public const int ArabicLibya = 0x1001;
		public const int ArabicMorocco = 0x1801;
		public const int ArabicOman = 0x2001;
		public const int ArabicQatar = 0x4001;
		public const int ArabicSaudiArabia = 0x0401;
		public const int ArabicSyria = 0x2801;
		public const int ArabicTunisia = 0x1C01;
		public const int ArabicUAE = 0x3801;
		public const int ArabicYemen = 0x2401;
		public const int Armenian = 0x042B;
		public const int Assamese = 0x044D;
		/// <summary>
		/// The two Azeri entries share primary 0x2C; 0x082C carries sublanguage 2 and 0x042C
		/// carries 1.
		/// </summary>
		public const int AzeriCyrillic = 0x082C;
		public const int AzeriLatin = 0x042C;
		public const int Bashkir = 0x046D;
		public const int Basque = 0x042D;
		public const int Belarusian = 0x0423;
		public const int BengaliBangladesh = 0x0845;
		public const int BengaliIndia = 0x0445;
		public const int BosnianCyrillic = 0x201A;
		public const int BosnianLatin = 0x141A;
		public const int Breton = 0x047E;
		public const int Bulgarian = 0x0402;
		public const int Catalan = 0x0403;
		/// <summary>
		/// The Chinese entries share primary 0x04 in the low bits, and their high bits give
		/// sublanguages 1 (0x0404) to 5 (0x1404).
		/// </summary>
		public const int ChineseHongKong = 0x0C04;
		public const int ChineseMacao = 0x1404;
		public const int ChinesePRC = 0x0804;
		public const int ChineseSingapore = 0x1004;
		public const int ChineseTaiwan = 0x0404;
		public const int CorsicanFrance = 0x0483;
		/// <summary>
		/// CroatianCroatia, CroatianLatin and the Bosnian and Serbian entries all carry primary
		/// 0x1A. Only the sublanguage, from 1 (0x041A) to 8 (0x201A), tells them apart, so
		/// comparisons must use the full value.
		/// </summary>
		public const int CroatianCroatia = 0x041A;
		public const int CroatianLatin = 0x101A;
		public const int Czech = 0x0405;
		public const int Danish = 0x0406;
		public const int Dari = 0x048C;
		public const int Divehi = 0x0465;
		/// <summary>
		/// DutchBelgium (0x0813) and DutchNetherlands (0x0413) share primary 0x13; the Belgium
		/// entry carries sublanguage 2.
		/// </summary>
		public const int DutchBelgium = 0x0813;
		public const int DutchNetherlands = 0x0413;
		/// <summary>
		/// The English variants share 0x09. For example, 0x0809 is (2 &lt;&lt; 10) | 0x09, which is
		/// sublanguage 2, and 0x4809 works out to sublanguage 18.
		/// </summary>
		public const int EnglishAustralia = 0x0C09;
		public const int EnglishBelize = 0x2809;
		public const int EnglishCanada = 0x1009;
		public const int EnglishCaribbean = 0x2409;
		public const int EnglishIndia = 0x4009;
		public const int EnglishIreland = 0x1809;
		public const int EnglishJamaica = 0x2009;
		public const int EnglishMalaysia = 0x4409;
		public const int EnglishNewZealand = 0x1409;
		public const int EnglishPhilippines = 0x3409;
		public const int EnglishSingapore = 0x4809;
		public const int EnglishSouthAfrica = 0x1C09;
		public const int EnglishTrinidadAndTobago = 0x2C09;
		public const int EnglishUnitedKingdom = 0x0809;
		public const int EnglishUnitedStates = 0x0409;
		public const int EnglishZimbabwe = 0x3009;
		public const int Estonian = 0x0425;
		public const int Faroese = 0x0438;
		public const int Filipino = 0x0464;
		public const int Finnish = 0x040B;
		public const int FrenchBelgium = 0x080C;
		public const int FrenchCanada = 0x0C0C;
		public const int FrenchFrance = 0x040C;
		public const int FrenchLuxembourg = 0x140C;
		public const int FrenchMonoco = 0x180C;
		public const int FrenchSwitzerland = 0x100C;
		public const int Frisian = 0x0462;
		public const int Galician = 0x0456;
		public const int Georgian = 0x0437;
		/// <summary>
		/// The German variants share primary 0x07; 0x0407 has sublanguage 1 and 0x0C07 has 3.
		/// </summary>
		public const int GermanAustria = 0x0C07;
		public const int GermanGermany = 0x0407;
		public const int GermanLiechtenstein = 0x1407;
		public const int GermanLuxembourg = 0x1007;
		public const int GermanSwitzerland = 0x0807;
		public const int Greek = 0x0408;
		public const int Greenlandic = 0x046F;
		public const int Gujarati = 0x0447;
		public const int HausaLatin = 0x0468;
		public const int Hebrew = 0x040D;
		public const int Hindi = 0x0439;
		public const int Hungarian = 0x040E;
		public const int Icelandic = 0x040F;
		public const int Igbo = 0x0470;
		public const int Indonesian = 0x0421;
		public const int Inuktitut = 0x045D;
		public const int InuktitutLatin = 0x085D;
		public const int Irish = 0x083C;
		public const int isiXhosa = 0x0434;
		public const int isiZulu = 0x0435;
		public const int ItalianItaly = 0x0410;
		public const int ItalianSwitzerland = 0x0810;
		public const int Japanese = 0x0411;
		public const int Kannada = 0x044B;
		public const int Kazakh = 0x043F;
		public const int Khmer = 0x0453;
		public const int Kinyarwanda = 0x0487;
		public const int Kiswahili = 0x0441;
		public const int Konkani = 0x0457;
		public const int Korean = 0x0412;
		public const int Kyrgyz = 0x0440;
		public const int Lao = 0x0454;
		public const int Latvian = 0x0426;
		public const int Lithuanian = 0x0427;
		public const int LowerSorbian = 0x082E;
		public const int Luxembourgish = 0x046E;
		public const int Macedonian = 0x042F;
		public const int MalayBrunei = 0x083E;
		public const int MalayMalaysia = 0x043E;
		public const int Malayalam = 0x044C;
		public const int Maltese = 0x043A;
		public const int Maori = 0x0481;
		public const int Mapudungun = 0x047A;
		public const int Marathi = 0x044E;
		public const int Mohawk = 0x047C;
		/// <summary>
		/// The two Mongolian entries share primary 0x50 and differ in sublanguage, 1 against 2. The
		/// Uzbek, Quechua and Sami groups follow the same scheme.
		/// </summary>
		public const int MongolianCyrillic = 0x0450;
		public const int MongolianTraditional = 0x0850;
		public const int Nepali = 0x0461;
		/// <summary>
		/// Both Norwegian entries share primary 0x14; Bokmal is sublanguage 1 and Nynorsk is 2.
		/// </summary>
		public const int NorwegianBokmal = 0x0414;
		public const int NorwegianNynorsk = 0x0814;
		public const int Occitan = 0x0482;
		public const int Odia = 0x0448;
		public const int Pashto = 0x0463;
		public const int Polish = 0x0415;
		public const int PortugueseBrazil = 0x0416;
		public const int PortuguesePortugal = 0x0816;
		public const int Punjabi = 0x0446;
		public const int QuechuaBolivia = 0x046B;
		public const int QuechuaEcuador = 0x086B;
		public const int QuechuaPeru = 0x0C6B;
		public const int Quiche = 0x0486;
		public const int Romanian = 0x0418;
		public const int Romansh = 0x0417;
		public const int Russian = 0x0419;
		/// <summary>
		/// The Sami entries share primary 0x3B across nine sublanguages; 0x243B, for instance, is 9
		/// × 0x400 + 0x3B, so its sublanguage is 9.
		/// </summary>
		public const int SamiInariFinland = 0x243B;
		public const int SamiLuleNorway = 0x103B;
		public const int SamiLuleSweden = 0x143B;
		public const int SamiNorthernFinland = 0x0C3B;
		public const int SamiNorthernNorway = 0x043B;
		public const int SamiNorthernSweden = 0x083B;
		public const int SamiSkoltFinland = 0x203B;
		public const int SamiSouthernNorway = 0x183B;
		public const int SamiSouthernSweden = 0x1C3B;
		public const int Sanskrit = 0x044F;
		public const int SerbianCyrillicBosnia = 0x1C1A;
		public const int SerbianCyrillicSerbia = 0x0C1A;
		public const int SerbianLatinBosnia = 0x181A;
		public const int SerbianLatinSerbia = 0x081A;
		public const int SesothoSaLeboa = 0x046C;
		public const int Setswana = 0x0432;
		public const int Sinhala = 0x045B;
		public const int Slovak = 0x041B;
		public const int Slovenian = 0x0424;
		/// <summary>
		/// The Spanish variants share primary 0x0A, with sublanguages reaching 21 for 0x540A
		/// (0x5400 / 0x400 = 21).
		/// </summary>
		public const int SpanishArgentina = 0x2C0A;
		public const int SpanishBolivia = 0x400A;
		public const int SpanishChile = 0x340A;
		public const int SpanishColombia = 0x240A;
		public const int SpanishCostaRica = 0x140A;
		public const int SpanishDominican = 0x1C0A;
		public const int SpanishEcuador = 0x300A;
		public const int SpanishSalvador = 0x440A;
		public const int SpanishGuatemala = 0x100A;
		public const int SpanishHonduras = 0x480A;
		public const int SpanishMexico = 0x080A;
		public const int SpanishNicaragua = 0x4C0A;
		public const int SpanishPanama = 0x180A;
		public const int SpanishParaguay = 0x3C0A;
		public const int SpanishPeru = 0x280A;
		public const int SpanishPuertoRico = 0x500A;
		/// <summary>
		/// SpanishSpainModern (sublanguage 3) and SpanishSpainTraditional (sublanguage 1) differ
		/// only in those high bits, so checking the low byte alone cannot tell them apart.
		/// </summary>
		public const int SpanishSpainModern = 0x0C0A;
		public const int SpanishSpainTraditional = 0x040A;
		public const int SpanishUnitedStates = 0x540A;
		public const int SpanishUruguay = 0x380A;
		public const int SpanishVenezuela = 0x200A;
		/// <summary>
		/// SwedenFinland and SwedishSweden share primary 0x1D, with sublanguages 2 and 1.
		/// </summary>
		public const int SwedenFinland = 0x081D;
		public const int SwedishSweden = 0x041D;
		public const int Syriac = 0x045A;
		public const int Tajik = 0x0428;
		public const int TamazightLatin = 0x085F;
		public const int Tamil = 0x0449;
		public const int Tatar = 0x0444;
		public const int Telugu = 0x044A;
		public const int Thai = 0x041E;
		public const int Tibetan = 0x0451;
		public const int Turkish = 0x041F;
		public const int Turkmen = 0x0442;
		public const int Uighur = 0x0480;
		public const int Ukrainian = 0x0422;
		public const int UpperSorbian = 0x042E;
		public const int Urdu = 0x0420;
		public const int UzbekCyrillic = 0x0843;
		public const int UzbekLatin = 0x0443;
		public const int Vietnamese = 0x042A;
		public const int Welsh = 0x0452;
		public const int Wolof = 0x0488;
		public const int Yakut = 0x0485;
		public const int Yi = 0x0478;
		public const int Yoruba = 0x046A;
	}
}
