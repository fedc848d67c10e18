using System.Linq;
using GrapeCity.Documents.Pdf;
using SkiaSharp;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class PageTreeAndColourTests
    {
        [Fact]
        public void PageTree_SiblingNodesInheritOnlyFromTheirOwnAncestors()
        {
            var b = new PdfBuilder();
            b.Add("<< /Type /Catalog /Pages 2 0 R >>");
            b.Add("<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 /MediaBox [0 0 612 792] >>");
            b.Add("<< /Type /Pages /Parent 2 0 R /Kids [5 0 R] /Count 1 /MediaBox [0 0 200 100] /Rotate 90 >>");
            b.Add("<< /Type /Pages /Parent 2 0 R /Kids [6 0 R] /Count 1 >>");
            b.Add("<< /Type /Page /Parent 3 0 R >>");
            b.Add("<< /Type /Page /Parent 4 0 R >>");
            var doc = PdfBuilder.Load(b.ToArray());

            // The second page takes the root's media box, not that of the first page's parent.
            Assert.Equal(new[] { 200f, 612f }, doc.Pages.Select(p => p.MediaBox.Width));
            Assert.Equal(new[] { 90, 0 }, doc.Pages.Select(p => p.Rotate));
        }

        [Fact]
        public void Page_DrawsSeparationColours_TheDefaultTintAndSixteenBitSamples()
        {
            // CS0's tint transform turns tint t into grey 1 - t; CS1's samples are big-endian 16-bit
            // values, grey 65535 at tint 0 and 255 (nearly black) at tint 1.
            var b = PdfBuilder.OnePage("/CS0 cs 10 10 50 50 re f /CS1 cs 1 scn 100 10 50 50 re f",
                resources: "<< /ColorSpace << /CS0 [/Separation /Spot /DeviceGray << /FunctionType 2 /Domain [0 1] /C0 [1] /C1 [0] /N 1 >>]" +
                    " /CS1 [/Separation /Spot /DeviceGray 6 0 R] >> >>");
            b.AddStream("<< /FunctionType 0 /Domain [0 1] /Range [0 1] /Size [2] /BitsPerSample 16 >>", new byte[] { 0xFF, 0xFF, 0x00, 0xFF });
            using var bmp = RenderingTests.Render(b.ToArray());

            Assert.Equal(SKColors.Black, bmp.GetPixel(35, 65));              // no scn: the initial tint 1
            Assert.Equal(new SKColor(1, 1, 1), bmp.GetPixel(125, 65));      // 255 / 65535 of white
        }
    }
}
