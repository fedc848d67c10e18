using System;
using System.IO;
using System.Linq;
using System.Numerics;
using C1.Win.Document.Util;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using SkiaSharp;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    /// <summary>
    /// Font files and tables read from raw data: font collections, CFF2 private dictionaries and
    /// cached vertical glyph outlines.
    /// </summary>
    public class FontLoadingTests
    {
        private const string c_FontPath = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        [Fact]
        public void FontCollection_CollectionWhoseFontLiesPastTheEnd_IsRefusedAndSkipped()
        {
            // A 16-byte collection header: one font, at 1 GB.
            var ttc = new byte[] { (byte)'t', (byte)'t', (byte)'c', (byte)'f', 0, 1, 0, 0, 0, 0, 0, 1, 0x40, 0, 0, 0 };
            Assert.Throws<Exception>(() => new FontCollection().LoadFonts(ttc));

            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            try
            {
                File.WriteAllBytes(Path.Combine(dir.FullName, "cut.ttc"), ttc);
                File.Copy(c_FontPath, Path.Combine(dir.FullName, "DejaVuSans.ttf"));
                Assert.Equal(1, new FontCollection().RegisterDirectory(dir.FullName));
            }
            finally
            {
                dir.Delete(true);
            }
        }

        [Theory]
        [InlineData(new byte[] { 129, 139, 144, 142, 141, 23, 6, 189, 143, 140, 23, 10 })]
        [InlineData(new byte[] { 129, 139, 144, 142, 141, 23, 6, 255, 189, 143, 140, 23, 10 })]    // a reserved byte after BlueValues
        public unsafe void Cff2Table_PrivateDictWithTwoBlends_KeepsTheDefaultValues(byte[] privateDict)
        {
            // privateDict: -10 0 (deltas 5 3) 2 blend BlueValues; 50 (delta 4) 1 blend StdHW
            byte[] Int(int v) => new byte[] { 29, (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
            // Top dict (19 bytes) at 5: CharStrings at 28, FDArray at 58, vstore at 36; no global subrs.
            var head = new byte[] { 2, 0, 5, 0, 19 };
            var top = Int(28).Concat(new byte[] { 17 }).Concat(Int(58)).Concat(new byte[] { 12, 36 }).Concat(Int(36)).Concat(new byte[] { 24 });
            var charStrings = new byte[] { 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 2, 139 };
            // One item variation data of one region.
            var vstore = new byte[] { 0, 20, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 12, 0, 0, 0, 0, 0, 1, 0, 0 };
            // One font dict: Private at 76.
            var fdArray = new byte[] { 0, 0, 0, 1, 1, 1, 12 }.Concat(Int(privateDict.Length)).Concat(Int(76)).Concat(new byte[] { 18 });
            var cff2 = head.Concat(top).Concat(charStrings).Concat(vstore).Concat(fdArray).Concat(privateDict).ToArray();

            Cff2Table table;
            fixed (byte* p = cff2)
                table = new Cff2Table(p);

            var dict = table.CIDGroups[0].PrivateDict;
            Assert.Equal(new[] { -10, 0 }, dict[Cff2Table.DictOperator.BlueValues].Select(o => o.IntValue));
            Assert.Equal(new[] { 50 }, dict[Cff2Table.DictOperator.StdHW].Select(o => o.IntValue));
        }

        /// <summary>
        /// The cache's vertical outline of a glyph is the one the uncached vertical drawing builds.
        /// </summary>
        [Fact]
        public unsafe void GlyphPathCache_VertGlyphPath_IsPlacedByTheVerticalOffsets()
        {
            var font = FontParser.FromFile(c_FontPath, false, null);
            var cffData = RenderingTests.BoxCff();
            CffTable cff;
            fixed (byte* p = cffData)
                cff = new CffTable(p);

            using var bitmap = new SKBitmap(10, 10);
            using var canvas = new SKCanvas(bitmap);
            var g = new C1Graphics(canvas, 72);
            using var cache = new GlyphPathCache();
            float[] advances = { 0 }, vx = { 0.3f }, vy = { 0.9f };
            // Glyph 36 of DejaVu Sans is "A"; glyph 1 of the CFF font is its box.
            using (var expected = g.CreateVertGlyphsPath(font, new ushort[] { 36 }, advances, vx, vy, 1))
                Assert.Equal(expected.GetBounds(Matrix3x2.Identity), cache.GetVertGlyphPath(g, font, 36, 0.3f, 0.9f).GetBounds(Matrix3x2.Identity));
            using (var expected = g.CreateVertGlyphsPath(cff, new ushort[] { 1 }, advances, vx, vy, 1))
                Assert.Equal(expected.GetBounds(Matrix3x2.Identity), cache.GetVertGlyphPath(g, cff, 1, 0.3f, 0.9f).GetBounds(Matrix3x2.Identity));
        }
    }
}
