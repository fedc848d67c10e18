using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Util
{
    public partial class FontSubSet
    {
        /// <summary>
        /// The format of a run of text: the font and the attributes that shaping reads.
        /// </summary>
        public class TextFormat
        {
            private static readonly Dictionary<ScriptCode, ScriptTag>[] _tagsByCode =
                { new Dictionary<ScriptCode, ScriptTag>(), new Dictionary<ScriptCode, ScriptTag>() };

            // ISO 15924 codes whose OpenType tag is not the code in lower case, with the new (second
            // generation) Indic tags first and the old ones after them.
            private static readonly string[] _specialTags =
            {
                "Beng", "bng2", "Deva", "dev2", "Gujr", "gjr2", "Guru", "gur2", "Knda", "knd2",
                "Mlym", "mlm2", "Orya", "ory2", "Taml", "tml2", "Telu", "tel2", "Mymr", "mym2",
                "Hira", "kana", "Hrkt", "kana", "Hans", "hani", "Hant", "hani", "Laoo", "lao ",
                "Yiii", "yi  ", "Nkoo", "nko ", "Vaii", "vai ", "Zmth", "math"
            };
            private const int NewIndicTagCount = 20;

            public Font Font { get; set; }
            public float FontSize { get; set; }
            public float FontSizeInGraphicUnits { get; set; }
            public FontStyle FontStyle { get; set; }
            public bool FontBold { get { return (FontStyle & FontStyle.Bold) != 0; } }
            /// <summary>Baseline shift across the line direction.</summary>
            public float TransverseOffset { get; set; }
            public C1.Framework.TextDecoration TextDecorations { get; set; }
            public Color ForeColor { get; set; }
            public Color BackColor { get; set; }
            public float LineGap { get; set; }
            /// <summary>Advance scale; 1 is the font's own spacing.</summary>
            public float GlyphAdvanceFactor { get; set; } = 1f;
            public FontFeature[] FontFeatures { get; set; }
            /// <summary>Language system to shape with; Default is the script's default.</summary>
            public Language Language { get; set; }
            /// <summary>Script to shape with; None takes it from the characters.</summary>
            public ScriptTag Script { get; set; }

            public bool SameLineGap(float lineGap)
            {
                return LineGap.Equals(lineGap);
            }

            /// <summary>
            /// The OpenType script tag of a script: mostly its ISO 15924 code in lower case. Common,
            /// inherited and unknown text takes the default script.
            /// </summary>
            public static ScriptTag ScriptTagFromCode(ScriptCode code, bool useOldTags)
            {
                if (code == ScriptCode.Common || code == ScriptCode.Inherited || code == ScriptCode.Unknown)
                    return ScriptTag.DFLT;
                var tags = _tagsByCode[useOldTags ? 1 : 0];
                lock (tags)
                {
                    ScriptTag tag;
                    if (!tags.TryGetValue(code, out tag))
                    {
                        var name = code.ToString();
                        var tagName = name.ToLowerInvariant();
                        for (int i = 0; i < _specialTags.Length; i += 2)
                            if (_specialTags[i] == name && (!useOldTags || i >= NewIndicTagCount))
                            {
                                tagName = _specialTags[i + 1];
                                break;
                            }
                        tag = (ScriptTag)PackTag(tagName);
                        tags.Add(code, tag);
                    }
                    return tag;
                }
            }

            /// <summary>
            /// The script of an OpenType script tag, the reverse of <see cref="ScriptTagFromCode"/>.
            /// </summary>
            public static ScriptCode ScriptCodeFromTag(ScriptTag tag)
            {
                if (tag == ScriptTag.DFLT)
                    return ScriptCode.Common;
                var tagName = new string(new[] { (char)((uint)tag >> 24), (char)(((uint)tag >> 16) & 0xFF),
                    (char)(((uint)tag >> 8) & 0xFF), (char)((uint)tag & 0xFF) });
                ScriptCode code;
                if (Enum.TryParse(char.ToUpperInvariant(tagName[0]) + tagName.Substring(1), out code))
                    return code;
                for (int i = 1; i < _specialTags.Length; i += 2)
                    if (_specialTags[i] == tagName)
                        return (ScriptCode)Enum.Parse(typeof(ScriptCode), _specialTags[i - 1]);
                return ScriptCode.Unknown;
            }

            private static uint PackTag(string tagName)
            {
                return ((uint)tagName[0] << 24) | ((uint)tagName[1] << 16) | ((uint)tagName[2] << 8) | tagName[3];
            }
        }
    }
}
