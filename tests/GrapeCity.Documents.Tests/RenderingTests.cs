using System.Drawing;
using System.Linq;
using C1.Win.Document.Util;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf;
using SkiaSharp;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class RenderingTests
    {
        /// <summary>Draws page 1 at 72 dpi (one pixel a point) on white, as the pdf-render example does.</summary>
        internal static SKBitmap Render(byte[] pdf)
        {
            var doc = PdfBuilder.Load(pdf);
            var page = doc.Pages[0];
            var size = page.GetRenderSize(72, 72);
            var bitmap = new SKBitmap((int)size.Width, (int)size.Height);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                page.Draw(new C1Graphics(canvas, 72), new RectangleF(0, 0, size.Width, size.Height));
            }
            return bitmap;
        }

        private static bool IsDark(SKColor c) => c.Red < 128 && c.Green < 128 && c.Blue < 128;

        [Fact]
        public void Page_DrawsTextPathsAndFills()
        {
            using var bmp = Render(PdfBuilder.OnePage(
                "1 0 0 rg 100 10 50 30 re f 0 0 1 RG 4 w 100 80 m 190 80 l S 0 g BT /F1 24 Tf 10 50 Td (HH) Tj ET").ToArray());

            Assert.Equal(new SKColor(255, 0, 0), bmp.GetPixel(125, 75));   // the fill, 70-90 down
            Assert.Equal(new SKColor(0, 0, 255), bmp.GetPixel(150, 20));   // the 4-point stroke at y = 80
            int dark = 0;
            for (int x = 10; x < 40; x++)
                for (int y = 30; y < 50; y++)
                    if (IsDark(bmp.GetPixel(x, y)))
                        dark++;
            Assert.True(dark > 40, "the glyphs of 'HH' are drawn");
            Assert.Equal(SKColors.White, bmp.GetPixel(60, 90));
        }

        /// <summary>
        /// A CFF font program with one glyph, "H", drawn as a 500 × 700 box (charset format 0,
        /// the standard encoding, no subroutines).
        /// </summary>
        internal static byte[] BoxCff()
        {
            byte[] Index(params byte[][] items)
            {
                var res = new System.Collections.Generic.List<byte> { 0, (byte)items.Length, 1, 1 };
                int off = 1;
                foreach (var it in items) { off += it.Length; res.Add((byte)off); }
                foreach (var it in items) res.AddRange(it);
                return res.ToArray();
            }
            byte[] Int(int v) => new byte[] { 29, (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
            var head = new byte[] { 1, 0, 4, 1 };
            var name = Index(System.Text.Encoding.ASCII.GetBytes("Box"));
            var charset = new byte[] { 0, 0, 41 };   // glyph 1 is SID 41, "H"
            var charStrings = Index(new byte[] { 14 }, new byte[] { 0xEF, 0x8B, 21, 0xF8, 0x88, 6, 0xF9, 0x50, 7, 0xFC, 0x88, 6, 14 });
            int topLength = 3 * 5 + 5 + 3;           // charset, CharStrings, Private (size, offset)
            int topIndexLength = 4 + 1 + topLength;
            int charsetOffset = head.Length + name.Length + topIndexLength + 2 + 2;
            int charStringsOffset = charsetOffset + charset.Length;
            int privateOffset = charStringsOffset + charStrings.Length;
            var top = Int(charsetOffset).Concat(new byte[] { 15 }).Concat(Int(charStringsOffset)).Concat(new byte[] { 17 })
                .Concat(Int(0)).Concat(Int(privateOffset)).Concat(new byte[] { 18 }).ToArray();
            return head.Concat(name).Concat(Index(top)).Concat(new byte[] { 0, 0, 0, 0 }).Concat(charset).Concat(charStrings).ToArray();
        }

        [Fact]
        public void Page_DrawsEmbeddedCffGlyphs()
        {
            var b = PdfBuilder.OnePage("0 g BT /F1 100 Tf 10 20 Td (H) Tj ET");
            b.Set(4, "<< /Type /Font /Subtype /Type1 /BaseFont /Box /FirstChar 72 /LastChar 72 /Widths [600] /FontDescriptor 6 0 R >>");
            b.Add("<< /Type /FontDescriptor /FontName /Box /Flags 4 /FontBBox [0 0 600 700] /ItalicAngle 0 /Ascent 700 /Descent 0 /CapHeight 700 /StemV 80 /FontFile3 7 0 R >>");
            b.AddStream("<< /Subtype /Type1C >>", BoxCff());
            using var bmp = Render(b.ToArray());

            Assert.True(IsDark(bmp.GetPixel(45, 15)) && IsDark(bmp.GetPixel(45, 75)));   // the box (x 20-70, y 10-80), not a letter H
            Assert.Equal(SKColors.White, bmp.GetPixel(90, 50));
        }

        public static TheoryData<string, byte[]> Images()
        {
            var data = new TheoryData<string, byte[]>();
            data.Add("/ColorSpace /DeviceRGB /BitsPerComponent 8", new byte[] { 0, 200, 0, 0, 200, 0, 0, 200, 0, 0, 200, 0 });
            data.Add("/ColorSpace [/Indexed /DeviceRGB 1 <FFFFFF00C800>] /BitsPerComponent 8", new byte[] { 1, 1, 1, 1 });
            using var green = new SKBitmap(2, 2);
            green.Erase(new SKColor(0, 200, 0));
            data.Add("/ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode", green.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray());
            data.Add("/ColorSpace [/Indexed /DeviceRGB 1 <00C800FFFFFF>] /BitsPerComponent 1 /Filter /CCITTFaxDecode /DecodeParms << /K -1 /Columns 2 /Rows 2 >>", FaxG4(2, 2));
            data.Add("/ColorSpace [/Indexed /DeviceRGB 1 <00C800FFFFFF>] /BitsPerComponent 1 /Filter /JBIG2Decode", Jbig2());
            // Two by two green pixels as a JPEG 2000 codestream (written by OpenJPEG, lossless).
            data.Add("/Filter /JPXDecode", System.Convert.FromHexString(
                "ff4fff51002f000000000002000000020000000000000000000000020000000200000000000000000003070101070101070101ff52000c00000001010004040001ff5c00044040ff90000a0000000000230001ff93c3e70808818e7fdf802008857452df802008857452ffd9"));
            return data;
        }

        /// <summary>Two by two black pixels as Group 4 fax data, written by LibTiff.</summary>
        private static byte[] FaxG4(int width, int height)
        {
            var ms = new System.IO.MemoryStream();
            using (var tif = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("g4", "w", ms, new BitMiracle.LibTiff.Classic.TiffStream()))
            {
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, width);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, height);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 1);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, height);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.COMPRESSION, BitMiracle.LibTiff.Classic.Compression.CCITTFAX4);
                tif.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISWHITE);
                for (int y = 0; y < height; y++)
                    tif.WriteScanline(new byte[] { 0xFF }, y);
            }
            using (var tif = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("g4", "r", new System.IO.MemoryStream(ms.ToArray()), new BitMiracle.LibTiff.Classic.TiffStream()))
            {
                var raw = new byte[tif.RawStripSize(0)];
                tif.ReadRawStrip(0, raw, 0, raw.Length);
                return raw;
            }
        }

        /// <summary>
        /// An embedded JBIG2 stream of 2 × 2 black pixels: a page information segment and an
        /// immediate lossless generic region coded with MMR (rows V_L2 V0, V0 V0; no EOFB).
        /// </summary>
        private static byte[] Jbig2()
        {
            byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
            byte[] Segment(int number, byte type, byte[] body) =>
                Be(number).Concat(new byte[] { type, 0, 1 }).Concat(Be(body.Length)).Concat(body).ToArray();
            var size = Be(2).Concat(Be(2)).Concat(Be(0)).Concat(Be(0));
            return Segment(0, 48, size.Concat(new byte[] { 0, 0, 0 }).ToArray())
                .Concat(Segment(1, 39, size.Concat(new byte[] { 0, 1, 0x0B, 0x80 }).ToArray())).ToArray();
        }

        [Theory]
        [MemberData(nameof(Images))]
        public void Page_DrawsImages(string imageDict, byte[] data)
        {
            var b = PdfBuilder.OnePage("q 40 0 0 40 50 30 cm /Im1 Do Q", resources: "<< /XObject << /Im1 6 0 R >> >>");
            b.AddStream($"<< /Type /XObject /Subtype /Image /Width 2 /Height 2 {imageDict} >>", data);
            using var bmp = Render(b.ToArray());

            var c = bmp.GetPixel(70, 50);
            Assert.True(c.Green > 150 && c.Red < 60 && c.Blue < 60, c.ToString());
            Assert.Equal(SKColors.White, bmp.GetPixel(10, 10));
        }

        [Fact]
        public void Page_DrawsShadingsAndColourSpaces()
        {
            var b = PdfBuilder.OnePage("0 1 1 0 k 10 10 30 30 re f q 50 0 150 100 re W n /Sh1 sh Q", resources: "<< /Shading << /Sh1 6 0 R >> >>");
            b.Add("<< /ShadingType 2 /ColorSpace /DeviceRGB /Coords [50 0 200 0] /Function << /FunctionType 2 /Domain [0 1] /C0 [0 0 1] /C1 [0 1 0] /N 1 >> >>");
            using var bmp = Render(b.ToArray());

            var blue = bmp.GetPixel(55, 20);
            var green = bmp.GetPixel(195, 20);
            Assert.True(blue.Blue > 200 && blue.Green < 60, blue.ToString());
            Assert.True(green.Green > 200 && green.Blue < 60, green.ToString());
        }

        [Fact]
        public void Page_DrawsAnnotationsAndWidgets()
        {
            var b = PdfBuilder.OnePage("", pageExtra: " /MediaBox [0 0 300 200] /Annots [6 0 R 7 0 R 8 0 R 9 0 R 10 0 R 11 0 R]", catalogExtra: " /AcroForm << /Fields [6 0 R 7 0 R 8 0 R 9 0 R 11 0 R] >>");
            b.Add("<< /Type /Annot /Subtype /Widget /FT /Tx /T (text) /V (Hello) /Rect [10 150 140 180] /P 3 0 R /DA (/Helv 14 Tf 0 0 1 rg) /MK << /BG [0 1 0] >> >>");
            b.Add("<< /Type /Annot /Subtype /Widget /FT /Ch /Ff 131072 /T (combo) /Opt [(One) (Two)] /V (Two) /Rect [10 100 140 130] /P 3 0 R /DA (/Helv 12 Tf 0 g) /MK << /BG [1 1 0] >> >>");
            b.Add("<< /Type /Annot /Subtype /Widget /FT /Ch /T (list) /Opt [(Alpha) (Beta)] /V (Beta) /Rect [160 100 290 190] /P 3 0 R /DA (/Helv 12 Tf 0 g) >>");
            b.Add("<< /Type /Annot /Subtype /Widget /FT /Btn /Ff 65536 /T (push) /Rect [10 60 140 90] /P 3 0 R /DA (/Helv 12 Tf 1 0 0 rg) /MK << /BG [0.8 0.8 0.8] /CA (Press) >> >>");
            b.Add("<< /Type /Annot /Subtype /Square /Rect [160 10 290 60] /C [1 0 0] /IC [0 0 1] /BS << /W 3 >> /P 3 0 R >>");
            b.Add("<< /Type /Annot /Subtype /Widget /FT /Btn /T (check) /V /Yes /AS /Yes /Rect [160 65 195 95] /P 3 0 R /DA (/ZaDb 0 Tf 0 0 1 rg) >>");
            using var bmp = Render(b.ToArray());

            Assert.Equal(new SKColor(0, 255, 0), bmp.GetPixel(136, 22));     // text box background
            Assert.True(Count(bmp, 10, 20, 140, 50, c => c.Blue > 150 && c.Green < 150) > 20, "the text box's text in its colour");
            Assert.Equal(new SKColor(255, 255, 0), bmp.GetPixel(136, 72));   // combo box background
            Assert.Equal(new SKColor(153, 193, 218), bmp.GetPixel(280, 25)); // the list box's selected item
            Assert.True(Count(bmp, 10, 110, 140, 140, c => c.Red > 150 && c.Green < 100) > 10, "the button's caption");
            Assert.Equal(new SKColor(0, 0, 255), bmp.GetPixel(225, 165));    // the square's interior
            Assert.True(Count(bmp, 155, 150, 165, 180, c => c.Red > 200 && c.Blue < 80) > 10, "the square's border");
            Assert.True(Count(bmp, 160, 105, 195, 135, c => c.Blue > 150 && c.Red < 100) > 20, "the check box's check mark");
        }

        [Fact]
        public void Page_DrawsZapfDingbatsAndSymbolGlyphs_AndTextWithNoColourInBlack()
        {
            var b = PdfBuilder.OnePage("BT /F2 80 Tf 10 10 Td (4) Tj ET BT /F1 40 Tf 110 50 Td (a) Tj /F3 40 Tf 40 0 Td (a) Tj ET",
                resources: "<< /Font << /F1 4 0 R /F2 6 0 R /F3 7 0 R >> >>", pageExtra: " /Annots [8 0 R]", catalogExtra: " /AcroForm << /Fields [8 0 R] >>");
            b.Set(4, "<< /Type /Font /Subtype /Type1 /BaseFont /Symbol >>");
            b.Add("<< /Type /Font /Subtype /Type1 /BaseFont /ZapfDingbats >>");
            b.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            b.Add("<< /Type /Annot /Subtype /Widget /FT /Tx /T (name) /V (Value) /Rect [110 5 190 30] /P 3 0 R >>");
            using var bmp = Render(b.ToArray());

            // ZapfDingbats "4" is a20, the check mark (x 14-76, y 34-90): ink at the tip of its long
            // stroke, none at the top left, where the empty box of a glyph not found has its corner.
            Assert.True(Count(bmp, 55, 34, 75, 50, IsDark) > 20, "the check mark's long stroke");
            Assert.Equal(0, Count(bmp, 14, 34, 34, 50, IsDark));
            // Symbol's code "a" is alpha, not the Latin a that Helvetica draws beside it.
            Assert.True(Count(bmp, 110, 20, 150, 52, IsDark) > 40, "the alpha");
            int differ = 0;
            for (int x = 110; x < 150; x++)
                for (int y = 20; y < 52; y++)
                    if (IsDark(bmp.GetPixel(x, y)) != IsDark(bmp.GetPixel(x + 40, y)))
                        differ++;
            Assert.True(differ > 40, "alpha differs from a");
            Assert.True(Count(bmp, 110, 70, 190, 95, IsDark) > 20, "the field's value with no /DA in black");
        }

        private static int Count(SKBitmap bmp, int x0, int y0, int x1, int y1, System.Func<SKColor, bool> match)
        {
            int n = 0;
            for (int x = x0; x < x1; x++)
                for (int y = y0; y < y1; y++)
                    if (match(bmp.GetPixel(x, y)))
                        n++;
            return n;
        }

        [Fact]
        public void Bitmap_Resizes()
        {
            var pixels = new uint[16];
            for (int i = 0; i < 16; i++)
                pixels[i] = i % 4 < 2 ? 0xFFFF0000 : 0xFF0000FF;
            using var bmp = new GcBitmap(pixels, 4, 4, true);
            using var small = bmp.Resize(2, 2, InterpolationMode.NearestNeighbor);

            Assert.Equal(2, small.PixelWidth);
            Assert.Equal(0xFFFF0000, small[0, 1]);
            Assert.Equal(0xFF0000FF, small[1, 1]);
        }
    }
}
