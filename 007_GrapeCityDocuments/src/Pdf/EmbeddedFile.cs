/*
 * Models embedded files. EmbeddedFilesEntry reads the embedded-files name tree into a sorted map
 * of file specifications. EmbeddedFileStream holds one file's data source together with its MIME
 * subtype, dates, size and MD5 checksum. A stream comes either from a parsed PDF stream object,
 * which is kept as the data source, or from a file path or byte array, in which case size and
 * checksum are computed at once. Property setters return early when the new value equals the old
 * one.
 */
using System.IO;
using System.Security.Cryptography;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf
{
    internal class EmbeddedFilesEntry : PdfIndirectSerializableObject
    {
        public readonly PdfDocument Doc;
        public readonly Common.ObservableSortedDictionary<string, FileSpecification> Items = new Common.ObservableSortedDictionary<string, FileSpecification>();

        public EmbeddedFilesEntry(PdfDocument doc)
        {
            Doc = doc;
        }

        internal class Parser : PdfObjParser<EmbeddedFilesEntry, IPdfDictHolder>
        {
            public static readonly Parser Instance = new Parser();

            protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out EmbeddedFilesEntry obj)
            {
                obj = new EmbeddedFilesEntry(parser.Doc);
                var items = obj.Items;
                items.BeginUpdate();
                // Entries whose value does not parse to a FileSpecification are skipped, and a
                // repeated name keeps the last one read. BeginUpdate and EndUpdate bracket the
                // whole batch.
                PdfNameTree<FileSpecification>.ReadNameTree(value, (name_, pah_, index_)=>
                {
                    FileSpecification fs = pah_.GetObject<FileSpecification, FileSpecification, object>(parser.Doc, index_, FileSpecification.Parser.Instance);
                    if (fs != null)
                        items[name_] = fs;
                });
                items.EndUpdate();
                return true;
            }
        }

        internal override void Loaded(PdfDocument doc)
        {
            base.Loaded(doc);
            // Clearing Changed after loading leaves the items added by the parser marked
            // unchanged.
            Items.Changed = false;
        }
    }


    internal class EmbeddedFileStream : PdfIndirectSerializableObject
    {
        PdfDateTime? _creationDate;
        PdfDateTime? _modificationDate;
        /// <summary>
        /// Raw checksum bytes; for streams built by FromFile or FromBytes they are an MD5 digest.
        /// </summary>
        byte[] _checkSum;
        /// <summary>
        /// FromFile and FromBytes set this from the data itself, while parsed streams take it from
        /// Params.
        /// </summary>
        int? _size;
        IPdfStreamProvider _data;
        string _mimeType;

        internal class Parser : PdfObjParser<EmbeddedFileStream, PdfStreamObject>
        {
            public static readonly Parser Instance = new Parser();
            protected override bool TryParse(PdfParser parser, PdfStreamObject value, out EmbeddedFileStream obj)
            {
                obj = new EmbeddedFileStream();
                obj.Read(value);
                return true;
            }
        }
        internal EmbeddedFileStream()
        { }

        private void Read(PdfStreamObject pso)
        {
            _mimeType = pso.GetName("Subtype", null);
            IPdfDictHolder parms;
            // Params is optional; without it the dates, checksum and size stay null.
            if (pso.TryGetDict("Params", out parms))
            {
                _creationDate = parms.GetDateTime("CreationDate", null);
                _modificationDate = parms.GetDateTime("ModDate", null);
                PdfString cs;
                if (parms.TryGetString("CheckSum", out cs, true))
                    _checkSum = cs.ToArray();
                _size = parms.GetInt("Size", null);
            }
            // The stream object is tagged as an embedded file before it is kept as the data
            // source, so reads through Data and GetStream see that same tagged object.
            pso.EncryptionStreamType = EncryptionStreamType.EmbeddedFile;
            _data = pso;
        }

        internal IPdfStreamProvider Data => _data;

        /// <summary>
        /// Returns a readable stream that reads from the <see cref="EmbeddedFileStream" />
        /// </summary>
        /// <returns>The stream object</returns>
        public Stream GetStream() => _data?.GetStream();

        /// <summary>
        /// The date and time when the file was created.
        /// </summary>  
        public PdfDateTime? CreationDate
        {
            get => _creationDate;
            set
            {
                if (_creationDate == value)
                    return;
                _creationDate = value;
            }
        }

        /// <summary>
        /// The date and time when the file was last modified.
        /// </summary>
        public PdfDateTime? ModificationDate
        {
            get => _modificationDate;
            set
            {
                if (_modificationDate == value)
                    return;
                _modificationDate = value;
            }
        }
        

        /// <summary>
        /// The MD5 checksum of the file’s contents.
        /// </summary>
        public byte[] CheckSum
        {
            get => _checkSum;
            set
            {
                // For arrays, == compares references, so assigning a different array with the same
                // bytes still replaces the value.
                if (_checkSum == value)
                    return;
                _checkSum = value;
            }
        }

        /// <summary>
        /// The size of the uncompressed file, in bytes.
        /// </summary>
        public int? Size
        {
            get => _size;
            set
            {
                if (_size == value)
                    return;
                _size = value;
            }
        }

        /// <summary>
        /// <para>The subtype of the file.</para>
        /// <para>Must be a valid MIME type as defined by Internet RFC 2046, Multipurpose Internet Mail Extensions (MIME) - Part Two: Media Types.</para>
        /// <para>The slash (/) is encoded as #2F. The type and subtype should both be valid names with characters escaped if necessary. 
        /// For example, "application/x-latex" is represented as "application#2Fx-latex" in PDF.</para>
        /// </summary>
        public string MimeType
        {
            get => _mimeType;
            set
            {
                if (_mimeType == value)
                    return;
                _mimeType = value;
            }
        }

        /// <summary>
        /// The data source is built from the path, and the file is also opened here on its own to
        /// measure it and hash its full contents. It must exist, or FileStream throws.
        /// </summary>
        public static EmbeddedFileStream FromFile(PdfDocument doc, string fileName)
        {
            EmbeddedFileStream efs = new EmbeddedFileStream
            {
                _data = new PdfFileStreamProvider(fileName)
            };
            // FileShare.Read lets other readers open the file in the meantime. ComputeHash reads
            // from position 0 to the end and yields a 16-byte MD5 digest.
            using (var f = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                efs._size = (int)f.Length;
                using (MD5 md5 = MD5.Create())
                {
                    efs._checkSum = md5.ComputeHash(f);
                }
            }
            return efs;
        }

        public static EmbeddedFileStream FromBytes(PdfDocument doc, byte[] bytes)
        {
            EmbeddedFileStream efs = new EmbeddedFileStream
            {
                _data = new PdfMemoryStreamProvider(bytes)
            };

            // Size and checksum are fixed from the array as it is now; a 3-byte array, for
            // example, gives Size 3 and a 16-byte MD5 digest.
            efs._size = bytes.Length;
            using (MD5 md5 = MD5.Create())
            {
                efs._checkSum = md5.ComputeHash(bytes);
            }
            return efs;
        }
    }
}
