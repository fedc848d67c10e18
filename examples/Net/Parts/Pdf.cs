using System;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Pdf;

namespace Examples
{
    internal static partial class Program
    {
        /// <summary>pdf FILE [PASSWORD]: reads a PDF (decrypting it with the password) and prints what it holds.</summary>
        [Part("pdf")]
        private static int Pdf(string[] args)
        {
            var doc = new PdfDocument();
            using var stream = File.OpenRead(args[0]); // the document reads from it while used
            // args[0] is required. A null password is passed when there is no second argument.
            doc.Load(stream, args.Length > 1 ? args[1] : null);
            // A DecryptHandler is present only when the file was encrypted.
            Console.WriteLine($"PDF {doc.PdfVersion}, {doc.Pages.Count} page(s), encrypted: {doc.Security.DecryptHandler != null}");
            foreach (var page in doc.Pages)
                Console.WriteLine($"page {page.Index + 1} '{page.GetLabel()}' {page.Size.Width}x{page.Size.Height}: {page.GetText().Trim()}");
            var info = doc.DocumentInfo;
            // DocumentInfo can be null, hence the ?. operators.
            Console.WriteLine($"title: {info?.Title}; author: {info?.Author}; lang: {doc.Lang}");
            foreach (var node in doc.Outlines)
                Console.WriteLine($"outline: {node.Title}");
            Console.WriteLine("named destinations: " + string.Join(", ", doc.NamedDestinations.Keys));
            Console.WriteLine("embedded files: " + string.Join(", ", doc.EmbeddedFiles.Keys));
            foreach (var field in doc.AcroForm.Fields)
                Console.WriteLine($"field {field.Name} = {field.Value}");
            foreach (var page in doc.Pages)
                foreach (var a in page.Annotations)
                    Console.WriteLine($"annotation {a.GetType().Name} on page {page.Index + 1}: {a.Contents}");
            Console.WriteLine("fonts: " + string.Join(", ", doc.GetFonts().Select(f => $"{f.BaseFont}{(f.IsEmbedded ? " (embedded)" : "")}")));
            Console.WriteLine("structure: " + string.Join(", ", doc.StructTreeRoot.Children.Select(e => e.Type)));
            // The optional third argument is the text to search for; PageIndex is 0-based.
            if (args.Length > 2)
                foreach (var found in doc.FindText(new FindTextParams(args[2], false, false)))
                    Console.WriteLine($"found '{args[2]}' on page {found.PageIndex + 1}: {found.NearText}");
            return 0;
        }
    }
}
