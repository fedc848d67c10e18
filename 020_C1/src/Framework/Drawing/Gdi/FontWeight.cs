/*
 * Integer font weight constants on a 100-to-900 scale, with Default as 0. Several names are
 * aliases that share one value.
 */
namespace C1.Framework.Drawing.Gdi
{
    public static class FontWeight
    {
        public const int Default = 0;
        public const int Thin = 100;
        public const int ExtraLight = 200;
        /// <summary>
        /// UltraLight is an alias of ExtraLight; both are 200.
        /// </summary>
        public const int UltraLight = 200;
        public const int Light = 300;
        public const int Normal = 400;
        public const int Regular = 400;
        public const int Medium = 500;
        public const int SemiBold = 600;
        /// <summary>
        /// DemiBold aliases SemiBold (600), just as Regular aliases Normal (400).
        /// </summary>
        public const int DemiBold = 600;
        public const int Bold = 700;
        public const int ExtraBold = 800;
        public const int UltraBold = 800;
        public const int Heavy = 900;
        public const int Black = 900;
    }
}
