using System;

namespace C1.Util
{
    /// <summary>
    /// A record of the 'name' table: where it applies and its text.
    /// </summary>
    internal struct FontNameInfo
    {
        public FontNameInfo(int platform, int encoding, int language, string name)
        {
            Platform = platform;
            Encoding = encoding;
            Language = language;
            Name = name;
        }

        public readonly int Platform;
        public readonly int Encoding;
        public readonly int Language;
        public readonly string Name;

        public bool IsEmpty
        {
            get { return Name == null; }
        }
    }
}
