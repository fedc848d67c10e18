using System;
using System.Drawing;
using System.IO;
using C1.Win.Document.Util;
using GrapeCity.Documents.Pdf;
using SkiaSharp;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>pdf-render FILE PAGE OUT.png [DPI] [PASSWORD]: draws a page (1-based) with its annotations and form fields into a PNG (decrypting the file with the password).</summary>
        [Part("pdf-render")]
        private static int PdfRender(string[] args)
        {
            var doc = new PdfDocument();
            using var stream = File.OpenRead(args[0]); // the document reads from it while used
            doc.Load(stream, args.Length > 4 ? args[4] : null);
            var page = doc.Pages[int.Parse(args[1]) - 1];
            float dpi = args.Length > 3 ? float.Parse(args[3]) : 96;
            var size = page.GetRenderSize(dpi, dpi);
            using (var bitmap = new SKBitmap((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height)))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                page.Draw(new C1Graphics(canvas, dpi), new RectangleF(0, 0, size.Width, size.Height));
                using (var png = File.Create(args[2]))
                    bitmap.Encode(png, SKEncodedImageFormat.Png, 100);
            }
            Console.WriteLine($"page {args[1]} drawn into {args[2]} ({(int)Math.Ceiling(size.Width)}x{(int)Math.Ceiling(size.Height)} pixels)");
            return 0;
        }
    }
}
