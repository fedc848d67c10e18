using System.Drawing;
using C1.Win.Document.Util;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Util;
using SkiaSharp;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class AnnotationTests
    {
        [Fact]
        public void Polygon_FillsItsInterior_AndHasNoOutlineWithNoColour()
        {
            // A green page under two triangles with a blue interior: the first with a red outline,
            // the second with no /C.
            var b = PdfBuilder.OnePage("0 1 0 rg 0 0 200 100 re f", pageExtra: " /Annots [6 0 R 7 0 R]");
            b.Add("<< /Type /Annot /Subtype /Polygon /Rect [0 0 100 100] /Vertices [10 10 90 10 50 90] /C [1 0 0] /IC [0 0 1] /BS << /W 4 >> /P 3 0 R >>");
            b.Add("<< /Type /Annot /Subtype /Polygon /Rect [100 0 200 100] /Vertices [110 10 190 10 150 90] /IC [0 0 1] /BS << /W 4 >> /P 3 0 R >>");
            using var bmp = RenderingTests.Render(b.ToArray());

            Assert.Equal(new SKColor(0, 0, 255), bmp.GetPixel(50, 60));
            Assert.Equal(new SKColor(255, 0, 0), bmp.GetPixel(50, 90));    // the outline at y = 10
            Assert.Equal(new SKColor(0, 0, 255), bmp.GetPixel(150, 60));
            Assert.Equal(new SKColor(0, 255, 0), bmp.GetPixel(150, 91));   // just below the edge
        }

        private class NotifiedSquare : SquareAnnotation
        {
            public int Changes;
            internal override void OnPropertyAffectingAppearanceChanged() => Changes++;
        }

        private class NotifiedPolygon : PolygonAnnotation
        {
            public int Changes;
            internal override void OnPropertyAffectingAppearanceChanged() => Changes++;
        }

        [Fact]
        public void FillColor_ChangesTheAppearance()
        {
            var square = new NotifiedSquare();
            square.FillColor = Color.Blue;
            var polygon = new NotifiedPolygon();
            polygon.FillColor = Color.Blue;

            Assert.Equal(1, square.Changes);
            Assert.Equal(1, polygon.Changes);
        }

        private static SKBitmap DrawPushButton(object image, ImageScale scale)
        {
            var bmp = new SKBitmap(40, 40);
            using (var canvas = new SKCanvas(bmp))
            {
                canvas.Clear(SKColors.White);
                new C1Graphics(canvas, 72).DrawPushButton(new RectangleF(0, 0, 40, 40), null, image, new C1TextFormat2(),
                    Color.White, scale, CaptionImageRelation.ImageOnly, null);
            }
            return bmp;
        }

        [Fact]
        public void PushButton_DrawsItsIcon()
        {
            // A form XObject filled red, as a push button's /MK /I reads it, drawn with no scale given.
            var b = PdfBuilder.OnePage("", pageExtra: " /Annots [6 0 R]", catalogExtra: " /AcroForm << /Fields [6 0 R] >>");
            b.Add("<< /Type /Annot /Subtype /Widget /FT /Btn /Ff 65536 /T (push) /Rect [10 10 50 50] /P 3 0 R /MK << /I 7 0 R /TP 1 >> >>");
            b.AddStream("<< /Type /XObject /Subtype /Form /BBox [0 0 10 10] >>", "1 0 0 rg 0 0 10 10 re f");
            var icon = ((WidgetAnnotation)PdfBuilder.Load(b.ToArray()).Pages[0].Annotations[0]).ButtonAppearance.Image;
            using (var bmp = DrawPushButton(icon, null))
                Assert.Equal(new SKColor(255, 0, 0), bmp.GetPixel(20, 20));

            // A red 4 x 4 bitmap, scaled to fill the button.
            var pixels = new uint[16];
            System.Array.Fill(pixels, 0xFFFF0000);
            using var image = new GcBitmap(pixels, 4, 4, true);
            using (var bmp = DrawPushButton(image, new ImageScale()))
                Assert.Equal(new SKColor(255, 0, 0), bmp.GetPixel(20, 20));
        }
    }
}
