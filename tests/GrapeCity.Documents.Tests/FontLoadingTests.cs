using System;
using System.IO;
using GrapeCity.Documents.Text;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    /// <summary>
    /// Font files and tables read from raw data.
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
    }
}
