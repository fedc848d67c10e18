using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf;

namespace GrapeCity.Documents.Tests
{
    /// <summary>
    /// Writes small PDF files for the tests: numbered objects (text, or a dictionary with its
    /// stream data), a cross-reference table and a trailer. An encrypt function, when given,
    /// encrypts the strings and streams of every object but the Encrypt dictionary.
    /// </summary>
    internal class PdfBuilder
    {
        private readonly List<(string Text, byte[] Stream)> _objects = new List<(string, byte[])>();

        public Func<byte[], int, byte[]> Encrypt;

        public int EncryptObject;

        public string TrailerExtra = "";

        /// <summary>Adds an object and returns its number.</summary>
        public int Add(string text, byte[] stream = null)
        {
            _objects.Add((text, stream));
            // Object numbers start at 1 and equal the list position after the add. Set relies on
            // this by indexing with num - 1.
            return _objects.Count;
        }

        public int AddStream(string dict, string content) => AddStream(dict, Encoding.ASCII.GetBytes(content));

        public int AddStream(string dict, byte[] data) => Add(dict, data);

        public void Set(int num, string text, byte[] stream = null) => _objects[num - 1] = (text, stream);

        public byte[] ToArray(int root = 1, int info = 0)
        {
            var ms = new MemoryStream();
            void W(string s) { var b = Encoding.Latin1.GetBytes(s); ms.Write(b, 0, b.Length); }
            W("%PDF-1.7\n");
            var offsets = new List<long>();
            for (int i = 0; i < _objects.Count; i++)
            {
                int num = i + 1;
                // The offset is taken before "num 0 obj" is written, because cross-reference
                // entries point at that line.
                offsets.Add(ms.Position);
                var (text, stream) = _objects[i];
                // The Encrypt dictionary stays in the clear, because the reader needs it to derive
                // the key.
                bool enc = Encrypt != null && num != EncryptObject;
                if (enc)
                    text = System.Text.RegularExpressions.Regex.Replace(text, @"\(([^()]*)\)", m => "<" + Convert.ToHexString(Encrypt(Encoding.Latin1.GetBytes(m.Groups[1].Value), num)) + ">");
                if (stream != null && enc)
                    stream = Encrypt(stream, num);
                if (stream != null)
                    text = text.TrimEnd().TrimEnd('>').TrimEnd('>') + $" /Length {stream.Length} >>";
                W($"{num} 0 obj\n{text}\n");
                if (stream != null)
                {
                    W("stream\n");
                    ms.Write(stream, 0, stream.Length);
                    W("\nendstream\n");
                }
                W("endobj\n");
            }
            long xref = ms.Position;
            // The table starts at object 0, the head of the free list with generation 65535. That
            // is why Size is one more than the number of objects.
            W($"xref\n0 {_objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets)
                W($"{o:D10} 00000 n \n");
            W($"trailer\n<< /Size {_objects.Count + 1} /Root {root} 0 R{(info > 0 ? $" /Info {info} 0 R" : "")} /ID [<{Hex(Id)}> <{Hex(Id)}>]{TrailerExtra} >>\nstartxref\n{xref}\n%%EOF\n");
            return ms.ToArray();
        }

        /// <summary>
        /// A fixed ID, which ReadingTests also gives the writer as its FileID, so both sides derive
        /// the same encryption key.
        /// </summary>
        public static readonly byte[] Id = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();

        private static string Hex(byte[] b) => Convert.ToHexString(b);

        /// <summary>A one-page document with the given page content and page resources.</summary>
        public static PdfBuilder OnePage(string content, string resources = "<< /Font << /F1 4 0 R >> >>", string catalogExtra = "", string pageExtra = "")
        {
            var b = new PdfBuilder();
            b.Add($"<< /Type /Catalog /Pages 2 0 R{catalogExtra} >>");
            b.Add("<< /Type /Pages /Kids [3 0 R] /Count 1 >>");
            // Objects are numbered 1 catalog, 2 pages, 3 page, 4 font, 5 contents. Objects that
            // tests add start at 6.
            b.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 5 0 R /Resources {resources}{pageExtra} >>");
            b.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            b.AddStream("<< >>", content);
            return b;
        }

        public static PdfDocument Load(byte[] pdf, string password = null)
        {
            var doc = new PdfDocument();
            doc.Load(new MemoryStream(pdf), password);
            return doc;
        }
    }
}
