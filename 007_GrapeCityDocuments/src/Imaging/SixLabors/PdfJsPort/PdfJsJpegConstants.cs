/*
 * Groups JPEG marker codes and the byte values of the JFIF, Exif, ICC profile and Adobe segment
 * identifiers as compile-time constants in nested static classes.
 */
namespace GrapeCity.Documents.Imaging.SixLabors.PdfJsPort
{
  internal static class PdfJsJpegConstants
  {
    public static class Markers
    {
      /// <summary>
      /// Each two-byte marker below has 255 (0xFF) as its high byte; for example SOI 65496 is
      /// 0xFFD8 and EOI 65497 is 0xFFD9.
      /// </summary>
      public const byte Prefix = 255;
      public const ushort SOI = 65496;
      public const ushort EOI = 65497;
      public const ushort APP0 = 65504;
      public const ushort APP1 = 65505;
      public const ushort APP2 = 65506;
      public const ushort APP3 = 65507;
      public const ushort APP4 = 65508;
      public const ushort APP5 = 65509;
      public const ushort APP6 = 65510;
      public const ushort APP7 = 65511;
      public const ushort APP8 = 65512;
      public const ushort APP9 = 65513;
      public const ushort APP10 = 65514;
      public const ushort APP11 = 65515;
      public const ushort APP12 = 65516;
      public const ushort APP13 = 65517;
      public const ushort APP14 = 65518;
      public const ushort APP15 = 65519;
      public const ushort COM = 65534;
      public const ushort DQT = 65499;
      public const ushort SOF0 = 65472;
      public const ushort SOF1 = 65473;
      public const ushort SOF2 = 65474;
      public const ushort DHT = 65476;
      public const ushort DRI = 65501;
      public const ushort SOS = 65498;
      /// <summary>
      /// RST0 65488 and RST7 65495 bound a run of eight consecutive marker values, and the six
      /// values between them have no names here.
      /// </summary>
      public const ushort RST0 = 65488;
      public const ushort RST7 = 65495;

      public static class Adobe
      {
        /// <summary>
        /// The letter bytes are ASCII: A is upper case 65, while d, o, b and e are lower case (100,
        /// 111, 98, 101).
        /// </summary>
        public const byte A = 65;
        public const byte D = 100;
        public const byte O = 111;
        public const byte B = 98;
        public const byte E = 101;
        public const byte ColorTransformUnknown = 0;
        public const byte ColorTransformYCbCr = 1;
        public const byte ColorTransformYcck = 2;
      }

      public static class Exif
      {
        /// <summary>
        /// ASCII bytes for E, x, i, f followed by a 0 byte; X here is 120, the lower-case x.
        /// </summary>
        public const byte E = 69;
        public const byte X = 120;
        public const byte I = 105;
        public const byte F = 102;
        public const byte Null = 0;
      }

      public static class ICC
      {
        public const byte I = 73;
        public const byte C = 67;
        public const byte UnderScore = 95;
        public const byte P = 80;
        public const byte R = 82;
        public const byte O = 79;
        public const byte F = 70;
        public const byte L = 76;
        public const byte E = 69;
        public const byte Null = 0;
      }

      public static class JFif
      {
        /// <summary>
        /// ASCII bytes for J, F, I, F and a 0 byte; F is declared once though it appears twice in
        /// the spelling.
        /// </summary>
        public const byte J = 74;
        public const byte F = 70;
        public const byte I = 73;
        public const byte Null = 0;
      }
    }
  }
}
