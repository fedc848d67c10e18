using System;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    public class ReadingTests
    {
        private const string c_Text = "BT /F1 12 Tf 10 50 Td (Hello PDF World) Tj ET";

        [Fact]
        public void Load_ReadsPagesAndCatalog()
        {
            var doc = PdfBuilder.Load(PdfBuilder.OnePage(c_Text, catalogExtra: " /Lang (en-US)").ToArray());

            // The version comes from the "%PDF-1.7" header the builder writes.
            Assert.Equal("1.7", doc.PdfVersion);
            Assert.Single(doc.Pages);
            Assert.Equal(200, doc.Pages[0].Size.Width);
            Assert.Equal(100, doc.Pages[0].Size.Height);
            Assert.Equal("en-US", doc.Lang.ToString());
        }

        [Fact]
        public void Load_NotAPdf_GivesTheReadersError()
        {
            var doc = new PdfDocument();
            Assert.ThrowsAny<PdfException>(() => doc.Load(new MemoryStream(Encoding.ASCII.GetBytes("this is not a PDF file"))));
        }

        /// <summary>Encrypts a one-page document with the handler's own keys, as a writer would.</summary>
        private static byte[] Encrypted(StandardSecurityHandler h, string encryptDict)
        {
            // The writer's first file ID must equal the trailer ID the builder writes. Revisions 2
            // to 4 mix it into the key, so any other ID makes the reader derive a different key.
            var writer = new PdfDocument { FileID = new FileID(PdfBuilder.Id, PdfBuilder.Id) };
            h.UserPassword = "user";
            h.OwnerPassword = "owner";
            // This fills OwnerKey and UserKey, and for revision 5 also the private OE, UE and
            // Perms values, from the two passwords.
            h.InitializeEncrypt(writer);
            var b = PdfBuilder.OnePage(c_Text);
            string extra = "";
            if (h is StandardSecurityHandlerRev5)
                extra = string.Concat(new[] { "_oe", "_ue", "_perms" }.Select(f =>
                    $" /{f.TrimStart('_').ToUpperInvariant().Replace("PERMS", "Perms")} <{Convert.ToHexString((byte[])typeof(StandardSecurityHandlerRev5).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(h))}>"));
            // Added after the five page objects, so the Encrypt dictionary is object 6.
            // EncryptObject keeps it out of encryption.
            b.EncryptObject = b.Add($"<< /Filter /Standard {encryptDict} /O <{Convert.ToHexString(h.OwnerKey)}> /U <{Convert.ToHexString(h.UserKey)}> /P -4{extra} >>");
            b.TrailerExtra = $" /Encrypt {b.EncryptObject} 0 R";
            // Generation 0 for every object, matching the "num 0 obj" lines the builder writes.
            b.Encrypt = (data, num) => h.EncryptString(data, num, 0);
            return b.ToArray();
        }

        public static TheoryData<string> Revisions => new TheoryData<string> { "2", "3", "4", "5" };

        private static byte[] EncryptedRevision(string rev)
        {
            switch (rev)
            {
                case "2": return Encrypted(new StandardSecurityHandlerRev2(), "/V 1 /R 2");
                case "3": return Encrypted(new StandardSecurityHandlerRev3(), "/V 2 /R 3 /Length 128");
                case "4": return Encrypted(new StandardSecurityHandlerRev4(), "/V 4 /R 4 /Length 128 /CF << /StdCF << /CFM /AESV2 /Length 16 >> >> /StrF /StdCF /StmF /StdCF");
                // Revision 5 uses AESV3 with a 32-byte (256-bit) key. Revision 4 uses AESV2 with
                // 16 bytes.
                default: return Encrypted(new StandardSecurityHandlerRev5(), "/V 5 /R 5 /Length 256 /CF << /StdCF << /CFM /AESV3 /Length 32 >> >> /StrF /StdCF /StmF /StdCF");
            }
        }

        [Theory]
        [MemberData(nameof(Revisions))]
        public void Encrypted_OpensWithEitherPassword_RefusesAWrongOne(string rev)
        {
            var pdf = EncryptedRevision(rev);

            Assert.Equal("Hello PDF World", PdfBuilder.Load(pdf, "user").Pages[0].GetText().Trim());
            var asOwner = PdfBuilder.Load(pdf, "owner");
            // Opening with the owner password must give Owner access, not just a readable
            // document.
            Assert.Equal(AccessType.Owner, ((StandardSecurityHandler)asOwner.Security.DecryptHandler).AccessType);
            // A wrong password must throw rather than load the document undecrypted.
            Assert.Throws<PdfPasswordException>(() => PdfBuilder.Load(pdf, "wrong"));
        }

        [Fact]
        public void Rc4_MatchesTheKnownKeyStream()
        {
            var rc4 = new RC4();
            rc4.SetKey(Encoding.ASCII.GetBytes("Key"));
            var data = Encoding.ASCII.GetBytes("Plaintext");
            // Process works in place, so data now holds the ciphertext.
            rc4.Process(data);
            Assert.Equal("BBF316E8D940AF0AD3", Convert.ToHexString(data));
        }

        [Fact]
        public void Text_IsExtractedFoundAndHitTested()
        {
            var doc = PdfBuilder.Load(PdfBuilder.OnePage(c_Text).ToArray());
            var page = doc.Pages[0];

            Assert.Equal("Hello PDF World", page.GetText().Trim());
            Assert.Contains("Hello PDF World", doc.GetText());
            // The lowercase "world" finds "World", so this search ignores case.
            var found = doc.FindText(new FindTextParams("world", false, false));
            Assert.Single(found);
            Assert.Equal(0, found[0].PageIndex);
            // "Hello" starts at x = 10, 50 points above the bottom of a 100-point page.
            var hit = page.GetTextMap().HitTest(12, 47);
            Assert.True(hit.IsInside);
            Assert.Equal(0, hit.Pos.CharIndex);
        }

        [Fact]
        public void Structure_OutlinesDestinationsLinksFieldsInfoLabelsFilesAndTags()
        {
            var b = PdfBuilder.OnePage("/P << /MCID 0 >> BDC " + c_Text + " EMC",
                catalogExtra: " /Outlines 6 0 R /PageLabels << /Nums [0 << /S /r /P (p-) >>] >> /AcroForm << /Fields [8 0 R] >>" +
                    " /Names << /Dests << /Names [(intro) [3 0 R /Fit]] >> /EmbeddedFiles << /Names [(a.txt) 10 0 R] >> >> /StructTreeRoot 12 0 R /MarkInfo << /Marked true >>",
                pageExtra: " /Annots [8 0 R 9 0 R] /StructParents 0");
            // Added in order, these become objects 6 to 13, the numbers the catalog and page
            // dictionaries already name. The info dictionary follows as object 14.
            b.Add("<< /Type /Outlines /First 7 0 R /Last 7 0 R /Count 1 >>");
            b.Add("<< /Title (Chapter 1) /Parent 6 0 R /Dest (intro) >>");
            b.Add("<< /Type /Annot /Subtype /Widget /FT /Tx /T (name) /V (John) /Rect [10 10 90 30] /P 3 0 R >>");
            b.Add("<< /Type /Annot /Subtype /Link /Rect [10 45 120 60] /A << /S /URI /URI (http://example.com/) >> >>");
            b.Add("<< /Type /Filespec /F (a.txt) /EF << /F 11 0 R >> >>");
            b.AddStream("<< /Type /EmbeddedFile >>", "attached");
            b.Add("<< /Type /StructTreeRoot /K [13 0 R] /ParentTree << /Nums [0 [13 0 R]] >> >>");
            // K 0 ties the element to the content marked with MCID 0. ParentTree key 0 matches the
            // page's StructParents 0.
            b.Add("<< /Type /StructElem /S /P /P 12 0 R /Pg 3 0 R /K 0 >>");
            int info = b.Add("<< /Title (Test) /CreationDate (D:20240131120000+05'30') >>");
            var doc = PdfBuilder.Load(b.ToArray(root: 1, info: info));

            Assert.Equal("Chapter 1", doc.Outlines[0].Title);
            Assert.Contains("intro", doc.NamedDestinations.Keys);
            var annots = doc.Pages[0].Annotations;
            // Annots lists the widget first, so index 1 is the link.
            Assert.Equal("http://example.com/", ((Pdf.Actions.ActionURI)((Pdf.Annotations.LinkAnnotation)annots[1]).Action).URI);
            Assert.Equal("John", doc.AcroForm.Fields.Single(f => f.Name == "name").Value);
            Assert.Equal("Test", doc.DocumentInfo.Title);
            // 12:00 at +05'30' is 06:30 UTC, so the offset must be applied.
            Assert.Equal(new DateTime(2024, 1, 31, 6, 30, 0), doc.DocumentInfo.CreationDate.Value.DateTime);
            // Style /r is lowercase roman with prefix "p-", so page index 0 is labelled "p-i".
            Assert.Equal("p-i", doc.Pages[0].GetLabel());
            using (var s = doc.EmbeddedFiles["a.txt"].GetStream())
                Assert.Equal("attached", new StreamReader(s).ReadToEnd());
            Assert.Equal("P", doc.StructTreeRoot.Children[0].Type);
        }

        [Fact]
        public void Fonts_ListsStandardAndEmbeddedTrueTypeFonts()
        {
            // Helvetica's own font file is embedded as the TrueType program, so the native font
            // must report Helvetica's full name.
            var ttf = File.ReadAllBytes(StandardFonts.Fonts["Helvetica"].Font.FontPath);
            var b = PdfBuilder.OnePage("BT /F1 12 Tf 10 50 Td (Hi) Tj /F2 12 Tf (Yo) Tj ET",
                resources: "<< /Font << /F1 4 0 R /F2 6 0 R >> >>");
            b.Add("<< /Type /Font /Subtype /TrueType /BaseFont /Embedded /FirstChar 32 /LastChar 126 /Encoding /WinAnsiEncoding /FontDescriptor 7 0 R >>");
            b.Add("<< /Type /FontDescriptor /FontName /Embedded /Flags 32 /FontBBox [0 0 1000 1000] /ItalicAngle 0 /Ascent 800 /Descent -200 /CapHeight 700 /StemV 80 /FontFile2 8 0 R >>");
            b.AddStream("<< >>", ttf);
            var doc = PdfBuilder.Load(b.ToArray());

            var fonts = doc.GetFonts().ToDictionary(f => f.BaseFont);
            // F1 is object 4, OnePage's Helvetica with no font file.
            Assert.False(fonts["Helvetica"].IsEmbedded);
            Assert.True(fonts["Embedded"].IsEmbedded);
            var native = fonts["Embedded"].CreateNativeFont();
            Assert.Equal(StandardFonts.Fonts["Helvetica"].Font.FullFontName, native.FullFontName);
            // A nonzero glyph index shows that 'Y' maps to a real glyph rather than .notdef.
            Assert.True(native.CreateFontTables(Text.TableTag.cmap).Cmap.Map('Y') > 0);
            Assert.Equal("HiYo", doc.Pages[0].GetText().Trim());
        }

        [Fact]
        public void Type0Font_IdentityEncoding_MapsTwoByteCodesToGlyphs()
        {
            // Two two-byte codes, 002B and 0048, which the ToUnicode map turns into "H" and "e".
            var b = PdfBuilder.OnePage("BT /F1 12 Tf 10 50 Td <002B0048> Tj ET");
            // Replacing object 4 makes /F1 the Type0 font. Object 7 is an empty dictionary that
            // keeps the ToUnicode stream at number 8.
            b.Set(4, "<< /Type /Font /Subtype /Type0 /BaseFont /Embedded /Encoding /Identity-H /DescendantFonts [6 0 R] /ToUnicode 8 0 R >>");
            b.Add("<< /Type /Font /Subtype /CIDFontType2 /BaseFont /Embedded /CIDSystemInfo << /Registry (Adobe) /Ordering (Identity) /Supplement 0 >> /DW 600 >>");
            b.Add("<< >>");
            b.AddStream("<< >>", "/CIDInit /ProcSet findresource begin 12 dict begin begincmap 1 begincodespacerange <0000> <FFFF> endcodespacerange 2 beginbfchar <002B> <0048> <0048> <0065> endbfchar endcmap end end");
            var doc = PdfBuilder.Load(b.ToArray());

            var font = (Pdf.Text.FontType0)doc.GetFonts().Single();
            Assert.Equal("Identity-H", font.Encoding.Name);
            Assert.IsType<Pdf.Text.CMap.CMap>(font.Encoding); // the predefined map, shipped with the assembly
            Assert.Equal("He", doc.Pages[0].GetText().Trim());
        }
    }
}
