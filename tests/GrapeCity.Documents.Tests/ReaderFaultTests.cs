using System;
using System.Drawing;
using System.IO;
using System.Text;
using C1.Win.Document.Util;
using GrapeCity.Documents.Pdf;
using SkiaSharp;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    /// <summary>
    /// Plain documents that the reader got wrong: text in a font missing from the resources or not
    /// embedded, an image with a smaller stencil mask, and cross-reference sections whose Prev points back.
    /// </summary>
    public class ReaderFaultTests
    {
        /// <summary>Draws page 1 at 72 dpi (one pixel a point) on white, as the pdf-render example does.</summary>
        private static SKBitmap Render(byte[] pdf)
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

        [Fact]
        public void Page_TextInAFontMissingFromTheResources_IsSkippedAndTheRestIsDrawnAndRead()
        {
            var b = PdfBuilder.OnePage("BT /F9 12 Tf 10 50 Td [(Lost) -250 (text)] TJ ET BT /F1 12 Tf 10 20 Td (Found) Tj ET 0 1 0 rg 150 10 40 40 re f");
            using var bmp = Render(b.ToArray());

            // The green square after the text is drawn: y 50-90 from the top.
            Assert.Equal(new SKColor(0, 255, 0), bmp.GetPixel(170, 70));
            var doc = PdfBuilder.Load(b.ToArray());
            Assert.Equal("Found", doc.Pages[0].GetText().Trim());
        }

        [Fact]
        public void Page_TextInAFontNotEmbedded_IsDrawnWhenAnotherPageHasNoResources()
        {
            var b = PdfBuilder.OnePage("BT /F1 40 Tf 10 40 Td (HH) Tj ET");
            b.Set(2, "<< /Type /Pages /Kids [3 0 R 6 0 R] /Count 2 >>");
            b.Set(4, "<< /Type /Font /Subtype /Type1 /BaseFont /Arial /Encoding /WinAnsiEncoding >>");
            b.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>");
            using var bmp = Render(b.ToArray());

            int dark = 0;
            for (int x = 10; x < 70; x++)
                for (int y = 30; y < 60; y++)
                    if (bmp.GetPixel(x, y).Red < 128)
                        dark++;
            Assert.True(dark > 40, "the glyphs of 'HH' are drawn");
            Assert.Equal("HH", PdfBuilder.Load(b.ToArray()).Pages[0].GetText().Trim());
        }

        [Fact]
        public void Page_ImageWithASmallerStencilMask_IsPaintedWhereTheMaskIsClear()
        {
            // Two 2x2 red images, each with a 1x1 stencil mask: 0 paints, 1 masks out.
            var b = PdfBuilder.OnePage("q 40 0 0 40 20 30 cm /Im1 Do Q q 40 0 0 40 120 30 cm /Im2 Do Q",
                resources: "<< /XObject << /Im1 6 0 R /Im2 8 0 R >> >>");
            var red = new byte[] { 255, 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0 };
            const string image = "<< /Type /XObject /Subtype /Image /Width 2 /Height 2 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Mask {0} 0 R >>";
            const string mask = "<< /Type /XObject /Subtype /Image /Width 1 /Height 1 /ImageMask true /BitsPerComponent 1 >>";
            b.AddStream(string.Format(image, 7), red);
            b.AddStream(mask, new byte[] { 0x00 });
            b.AddStream(string.Format(image, 9), red);
            b.AddStream(mask, new byte[] { 0x80 });
            using var bmp = Render(b.ToArray());

            var painted = bmp.GetPixel(40, 50);
            Assert.True(painted.Red > 200 && painted.Green < 60 && painted.Blue < 60, painted.ToString());
            Assert.Equal(SKColors.White, bmp.GetPixel(140, 50));
        }

        [Fact]
        public void Load_CrossReferencePrevPointingBack_FallsBackToRecovery()
        {
            // A cross-reference table whose trailer's Prev is the table itself.
            var b = PdfBuilder.OnePage("BT /F1 12 Tf 10 50 Td (Hello) Tj ET");
            var pdf = b.ToArray();
            var text = Encoding.Latin1.GetString(pdf);
            int start = text.LastIndexOf("startxref\n", StringComparison.Ordinal) + "startxref\n".Length;
            long xref = long.Parse(text.Substring(start, text.IndexOf('\n', start) - start));
            b.TrailerExtra = $" /Prev {xref}";
            Assert.Single(PdfBuilder.Load(b.ToArray()).Pages);

            // A cross-reference stream whose Prev is the stream itself.
            Assert.Single(PdfBuilder.Load(XRefStreamPointingBack()).Pages);
        }

        private static byte[] XRefStreamPointingBack()
        {
            var ms = new MemoryStream();
            void W(string s) { var b = Encoding.Latin1.GetBytes(s); ms.Write(b, 0, b.Length); }
            W("%PDF-1.7\n");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            };
            var offsets = new long[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = ms.Position;
                W($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            long xref = ms.Position;
            // Entries for objects 0-4 with W [1 2 1]: type, offset, generation.
            var data = new MemoryStream();
            data.Write(new byte[] { 0, 0, 0, 255 });
            foreach (var o in offsets)
                data.Write(new byte[] { 1, (byte)(o >> 8), (byte)o, 0 });
            data.Write(new byte[] { 1, (byte)(xref >> 8), (byte)xref, 0 });
            W($"4 0 obj\n<< /Type /XRef /Size 5 /W [1 2 1] /Root 1 0 R /Prev {xref} /Length {data.Length} >>\nstream\n");
            data.WriteTo(ms);
            W($"\nendstream\nendobj\nstartxref\n{xref}\n%%EOF\n");
            return ms.ToArray();
        }
    }
}
