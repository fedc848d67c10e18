namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Defines font weight class values.
	/// </summary>
	/// <remarks>
	/// Specifies the visual weight (degree of blackness or thickness of strokes) 
	/// of the characters in the font.
	/// </remarks>
	internal static class Os2WeightClass
    {
        /// <summary>
        /// Thin.
        /// </summary>
        public const int Thin = 100;
        /// <summary>
        /// Extra-light (Ultra-light).
        /// </summary>
        public const int ExtraLight = 200;
        /// <summary>
        /// Light.
        /// </summary>
        public const int Light = 300;
        /// <summary>
        /// Normal (Regular).
        /// </summary>
        public const int Normal = 400;
        /// <summary>
        /// Medium.
        /// </summary>
        public const int Medium = 500;
        /// <summary>
        /// Semi-bold (Demi-bold).
        /// </summary>
        public const int SemiBold = 600;
        /// <summary>
        /// Bold.
        /// </summary>
        public const int Bold = 700;
        /// <summary>
        /// Extra-bold (Ultra-bold).
        /// </summary>
        public const int ExtraBold = 800;
        /// <summary>
        /// Black (Heavy).
        /// </summary>
        public const int Black = 900;
    }
}
