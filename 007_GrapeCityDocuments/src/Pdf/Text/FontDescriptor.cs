using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Text
{
    /// <summary>Font descriptor.</summary>
    /// <remarks>
    /// <para>A font descriptor that specifies metrics and other attributes of a simple font.</para>
    /// <para>Many of these properties define parameters needed to lay out text without having to
    /// read font programs. To understand the meanings of the entries in this table, you should
    /// be acquainted with the concepts of text rendering and font management in PDF (PDF spec,
    /// Section 5.5).</para>
    /// <para>In addition, some of the information contained in the font descriptor duplicates
    /// information in the font program. If the font program is embedded, this information must
    /// be consistent with both the embedded font program and with the font dictionary. The
    /// precedence for this duplicated information is as follows:</para>
    /// <list type="number">
    /// <item>For embedded Type 1 fonts, the embedded font program shall take precedence.</item>
    /// <item>For embedded OpenType or TrueType fonts, the embedded font program takes
    /// precedence only when the Flags entry in the font descriptor has the
    /// Nonsymbolic flag set; if the Symbolic flag is set, the FontDescriptor entries
    /// shall take precedence.</item>
    /// <item>The information in the font dictionary shall *always* take precedence over
    /// information in the font descriptor.</item>
    /// </list>
    /// </remarks>
    /// <ExternalLinks>
    /// <link type="PDF" href="https://www.adobe.com/content/dam/acom/en/devnet/pdf/pdfs/PDF32000_2008.pdf">
    /// PDF32000_2008.pdf, 9.8 (page 248)</link>
    /// </ExternalLinks>
    internal class FontDescriptor :
        PdfIndirectSerializableObject
    {
        /// <summary>
        /// Every field stays null when its key is absent from the dictionary, so callers can tell a
        /// missing entry from a zero value.
        /// </summary>
        internal string? FontName;
        internal string? m_FontFamily;
        internal PdfEnum<FontStretch>? m_FontStretch;
        internal FontWeight? m_FontWeight;
        internal FontDescriptorFlags? m_Flags;
        internal RectangleF? m_FontBBox;
        internal float? m_ItalicAngle;
        internal float? m_Ascent;
        internal float? m_Descent;
        internal float? m_Leading;
        internal float? m_CapHeight;
        internal float? m_XHeight;
        internal float? m_StemV;
        internal float? m_StemH;
        internal float? m_AvgWidth;
        internal float? m_MaxWidth;
        internal float? MissingWidth;
        internal string? CharSet;

        internal EmbeddedFontProgramBase? EmbeddedFontProgram;
        private PdfDict? _unknownProps;

        internal FontDescriptor()
        {
        }

        /// <summary>
        /// Fills the fields from one font descriptor dictionary; keys that are absent leave their
        /// field null, and keys not listed in s_KnownProps are kept aside in _unknownProps.
        /// </summary>
        internal void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            FontName = pdh.GetName("FontName", null);
            m_FontFamily = pdh.GetStringOrName("FontFamily", null);
            m_FontStretch = pdh.GetPdfEnum<FontStretch>("FontStretch");

            // FontWeight and Flags are cast from any integer without a range check, so a value
            // outside the enum's named members is kept unchanged.
            if (pdh.TryGetInt("FontWeight", out var n))
                m_FontWeight = (FontWeight)n;

            if (pdh.TryGetInt("Flags", out n))
                m_Flags = (FontDescriptorFlags)n;

            m_FontBBox = pdh.GetRect("FontBBox", null);
            m_ItalicAngle = pdh.GetFloat("ItalicAngle", null);
            m_Ascent = pdh.GetFloat("Ascent", null);
            m_Descent = pdh.GetFloat("Descent", null);
            m_Leading = pdh.GetFloat("Leading", null);
            m_CapHeight = pdh.GetFloat("CapHeight", null);
            m_XHeight = pdh.GetFloat("XHeight", null);
            m_StemV = pdh.GetFloat("StemV", null);
            m_StemH = pdh.GetFloat("StemH", null);
            m_AvgWidth = pdh.GetFloat("AvgWidth", null);
            m_MaxWidth = pdh.GetFloat("MaxWidth", null);
            MissingWidth = pdh.GetFloat("MissingWidth", null);
            CharSet = pdh.GetString("CharSet", null);


            // Only one font program is taken: FontFile wins over FontFile2, which wins over
            // FontFile3. When none is present the FontFile3 lookup simply finds nothing and ef is
            // null.
            string fontFileKey;
            if (pdh.Value.ContainsKey("FontFile"))
                fontFileKey = "FontFile";
            else if (pdh.Value.ContainsKey("FontFile2"))
                fontFileKey = "FontFile2";
            else
                fontFileKey = "FontFile3";

            // This runs after the fixed-key reads above, so a failure to load the font program
            // does not affect the metrics already read.
            var ef = pdh.GetObject<EmbeddedFontProgram, EmbeddedFontProgram, PdfStreamObject>(doc, fontFileKey, GrapeCity.Documents.Pdf.Text.EmbeddedFontProgram.Parser.Instance);
            if (ef != null)
            {
                // A program read from FontFile3 keeps whatever ProgramType the parser gave it;
                // only the Type1 and TrueType keys force a type here.
                if (fontFileKey == "FontFile")
                    ef.ProgramType = EmbeddedFontProgramType.Type1;
                else if (fontFileKey == "FontFile2")
                    ef.ProgramType = EmbeddedFontProgramType.TrueType;

                this.EmbeddedFontProgram = ef;
            }

            // Entries outside s_KnownProps are copied aside so that they are not lost.
            pdh.Value.CopyToExcluding(ref _unknownProps, s_KnownProps);
        }

        internal class Parser : PdfObjParser<FontDescriptor, IPdfDictHolder>
        {
            public static readonly Parser Instance = new Parser();

            /// <summary>
            /// Always returns true; a descriptor is built even from an empty dictionary, leaving
            /// every field null.
            /// </summary>
            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out FontDescriptor obj)
            {
                obj = new FontDescriptor();
                obj.Read(parser.Doc, value);

                return true;
            }
        }

        /// <summary>
        /// Descriptor metrics are in glyph space, which is thousandths of a unit of text space, so
        /// an Ascent of 750 gives 0.75. A missing value gives 0, not null.
        /// </summary>
        internal void GetMapFontMetrics(out float ascent, out float descent, out float avgWidth)
        {
            ascent = m_Ascent.HasValue? m_Ascent.Value/1000: 0;
            descent = m_Descent.HasValue ? m_Descent.Value / 1000 : 0;
            avgWidth = m_AvgWidth.HasValue ? m_AvgWidth.Value / 1000 : 0;
        }

        /// <summary>The preferred font family name.</summary>
        /// <ExternalLinksProp path="FontDescriptor/FontFamily" />
        public string? FontFamily => m_FontFamily;
        /// <summary>A value specifying the expected amount of spacing between
        /// characters in the font.</summary>
        /// <ExternalLinksProp path="FontDescriptor/FontStretch" />
        public PdfEnum<FontStretch>? FontStretch => m_FontStretch;

        /// <summary>A number specifying the weight (boldness) of the font.</summary>
        /// <ExternalLinksProp path="FontDescriptor/FontWeight" />
        public FontWeight? FontWeight => m_FontWeight;

        /// <summary>A collection of flags defining various characteristics of the
        /// font.</summary>
        /// <ExternalLinksProp path="FontDescriptor/Flags" />
        public FontDescriptorFlags? Flags => m_Flags;

        /// <summary>
        /// The font's bounding box, a rectangle large enough to contain any
        /// glyph in the font.
        /// </summary>
        /// <ExternalLinksProp path="FontDescriptor/FontBBox" />
        public RectangleF? FontBBox => m_FontBBox;

        /// <summary>The angle, in degrees counterclockwise from the vertical,
        /// of the dominant vertical strokes of the font.</summary>
        /// <ExternalLinksProp path="FontDescriptor/ItalicAngle" />
        public float? ItalicAngle => m_ItalicAngle;

        /// <summary>The maximum height above the baseline reached by
        /// glyphs in this font, excluding the height of glyphs for accented
        /// characters. Font programs with extents above the ascent or below
        /// the descent are allowed, with a corresponding loss of text scrolling
        /// and selection behavior for these glyphs.</summary>
        ///<remarks><para> For fonts that contain Latin characters,
        /// the value should be the accender height, the top of lowercase
        /// "d" or similar tall glyphs. If the font does not contain lowercase
        /// letters, the value should be the top of uppercase glyphs.</para></remarks>
        /// <ExternalLinksProp path="FontDescriptor/Ascent" />
        public float? Ascent => m_Ascent;

        /// <summary>The maximum depth below the baseline reached by
        /// glyphs in this font. The value shall be a negative number.</summary>
        /// <ExternalLinksProp path="FontDescriptor/Descent" />
        public float? Descent => m_Descent;

        /// <summary>The spacing between lines of text, which is the distance between
        /// the bottom of one text line to the top of the next.</summary>
        /// <ExternalLinksProp path="FontDescriptor/Leading" />
        public float? Leading => m_Leading;

        /// <summary>The height above the baseline of flat capital letters  </summary>
        /// <ExternalLinksProp path="FontDescriptor/CapHeight" />
        public float? CapHeight => m_CapHeight;

        /// <summary>The height above the baseline of flat lowercase letters  </summary>
        /// <ExternalLinksProp path="FontDescriptor/XHeight" />
        public float? XHeight => m_XHeight;

        /// <summary>The thickness, measured horizontally, of the dominant
        /// vertical stems of glyphs in the font.</summary>
        /// <ExternalLinksProp path="FontDescriptor/StemV" />
        public float? StemV => m_StemV;

        /// <summary>The thickness, measured vertically, of the dominant horizontal
        /// stems of glyphs in the font.</summary>
        /// <ExternalLinksProp path="FontDescriptor/StemH" />
        public float? StemH => m_StemH;

        /// <summary>The average width of glyphs in the font.</summary>
        /// <ExternalLinksProp path="FontDescriptor/AvgWidth" />
        public float? AvgWidth => m_AvgWidth;

        /// <summary>The maximum width of glyphs in the font.</summary>
        /// <ExternalLinksProp path="FontDescriptor/MaxWidth" />
        public float? MaxWidth => m_MaxWidth;


        /// <summary>
        /// Keys read by Read; anything else goes to _unknownProps. A key added to Read must also be
        /// added here, or it is copied into both places.
        /// </summary>
        private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>
        {
            "Type",
            "FontName",
            "FontFamily",
            "FontStretch",
            "FontWeight",
            "Flags",
            "FontBBox",
            "ItalicAngle",
            "Ascent",
            "Descent",
            "Leading",
            "CapHeight",
            "XHeight",
            "StemV",
            "StemH",
            "AvgWidth",
            "MaxWidth",
            "MissingWidth",
            "CharSet",
            "FontFile",
            "FontFile2",
            "FontFile3"
        };
    }
}
