using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace C1.Util.Tests
{
    /// <summary>
    /// FontSubSet on DejaVu Sans/Serif (Debian's fonts-dejavu-core).
    /// </summary>
    public class FontSubSetTests
    {
        private static readonly FontSubSet Sans = FontSubSet.GetFontSubSet(new Font("DejaVu Sans", 12));

        private static List<GlyphInfo> Shape(FontSubSet fss, string text, bool rightToLeft = false)
        {
            fss.Shaping(text, false, rightToLeft, new FontSubSet.TextFormat { Font = new Font("DejaVu Sans", 12) });
            var glyphs = new List<GlyphInfo>();
            for (var gi = fss.CodePointCount == 0 ? null : fss.ClusterMap[0]; gi != null; gi = gi.NextGlyph)
                glyphs.Add(gi);
            return glyphs;
        }

        private static ushort Glyph(char ch)
        {
            return Sans.GetMetrics(ch, false).Index;
        }

        [Fact]
        public void GetFontSubSet_LoadsTheFaceOfTheKey()
        {
            Assert.False(Sans.IsInvalid);
            Assert.Equal("DejaVu Sans", Sans.FontFamilyName);
            Assert.Equal(2048, Sans.UnitsPerEm);
            Assert.True(Sans.GetMetrics('A', false).Width > 0);
            Assert.Same(Sans, FontSubSet.GetFontSubSet("DejaVu Sans", false, false));
            Assert.True(FontSubSet.GetFontSubSet("DejaVu Sans", true, false).CoreFontBold);
            Assert.True(FontSubSet.GetFontSubSet("No Such Font", false, false).IsInvalid);
        }

        [Fact]
        public void Shaping_SubstitutesLigaturesAndJoiningForms()
        {
            var office = Shape(Sans, "office");
            Assert.Equal(4, office.Count);
            Assert.NotEqual(Glyph('f'), office[1].GlyphIndex);
            Assert.Equal(4, office[2].CodePointIndex);

            // Beh three times: initial, medial and final forms, none of them the isolated beh.
            var beh = Shape(Sans, "\u0628\u0628\u0628", true);
            Assert.Equal(3, beh.Count);
            Assert.Equal(4, new HashSet<ushort> { beh[0].GlyphIndex, beh[1].GlyphIndex, beh[2].GlyphIndex, Glyph('\u0628') }.Count);
        }

        [Fact]
        public void Shaping_PositionsMarksAndKerns()
        {
            var accent = Shape(Sans, "e\u0301");
            Assert.Equal(0, accent[1].GlyphAdvance);
            Assert.NotEqual(0, accent[1].XPlacement);

            // The tone letters have a GPOS pair adjustment.
            var tones = Shape(Sans, "\u02E5\u02E9");
            Assert.True(tones[0].GlyphAdvance < Shape(Sans, "\u02E5")[0].GlyphAdvance);
        }

        [Fact]
        public void Shaping_ResolvesBidiLevels()
        {
            var mixed = Shape(Sans, "ab \u05D0\u05D1 cd");
            Assert.Equal(new byte[] { 0, 0, 0, 1, 1, 0, 0, 0 }, mixed.ConvertAll(g => g.BidiLevel).ToArray());

            // Numbers in right-to-left text go left to right; brackets take the mirrored glyph.
            var rtl = Shape(Sans, "\u05D0 12 (\u05D1)", true);
            Assert.Equal(new byte[] { 1, 1, 2, 2, 1, 1, 1, 1 }, rtl.ConvertAll(g => g.BidiLevel).ToArray());
            Assert.Equal(Glyph(')'), rtl[5].GlyphIndex);

            // Embedding controls are removed; an unpaired surrogate rejects the text.
            Assert.Equal(2, Shape(Sans, "a\u202Bb\u202C").Count);
            Assert.Empty(Shape(Sans, "a\uD800"));
        }

        [Fact]
        public void GetAlternativeFont_FindsAFontForAMissingCharacter()
        {
            var serif = FontSubSet.GetFontSubSet("DejaVu Serif", false, false);
            Assert.True(serif.GetMetrics('\u0628', false).IsEmpty);
            var mono = FontSubSet.GetFontSubSet("DejaVu Sans Mono", false, false);
            Assert.Same(Sans, serif.GetAlternativeFont("\u0628", new[] { serif, mono, Sans }));
            Assert.Null(serif.GetAlternativeFont("", new[] { Sans }));
        }
    }
}
