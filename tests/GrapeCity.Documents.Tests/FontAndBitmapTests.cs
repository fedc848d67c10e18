using System;
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class FontAndBitmapTests
    {
        /// <summary>
        /// A fixed system path, so this test needs the DejaVu fonts installed.
        /// </summary>
        private const string c_FontPath = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        /// <summary>A seekable stream that, like a network or buffered stream, hands out at most 4096 bytes a read.</summary>
        private class ChunkedStream : MemoryStream
        {
            public ChunkedStream(byte[] data) : base(data) { }

            /// <summary>
            /// Capping every read at 4096 bytes makes a loader that expects one Read to fill its
            /// buffer end up with a truncated font.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 4096));
        }

        [Fact]
        public void LoadFonts_FromStreamReadInChunks_ReadsTheWholeFont()
        {
            var data = File.ReadAllBytes(c_FontPath);
            var expected = new FontCollection();
            expected.LoadFonts(data);

            var fonts = new FontCollection();
            // LoadFonts returns the number of fonts it loaded, and this file holds one.
            Assert.Equal(1, fonts.LoadFonts(new ChunkedStream(data)));
            Assert.Equal(expected[0].FullFontName, fonts[0].FullFontName);
            Assert.Equal(expected[0].NumGlyphs, fonts[0].NumGlyphs);
        }

        [Fact]
        public void GrayscaleBitmap_SizeBeyondIntRange_RefusesAShortArray()
        {
            // 65536 x 65536 pixels wrap to 0 in int.
            Assert.Throws<ArgumentOutOfRangeException>(() => new GrayscaleBitmap(new byte[16], 65536, 65536));
        }
    }
}
