/*
 * Models a PDF file specification: one file referenced under up to five name slots (F, UF, DOS,
 * Mac, Unix), each with an optional embedded stream and related files, plus dictionary entries the
 * class does not handle itself. The nested Parser turns a bare string into an F name, and turns a
 * dictionary into a full object through Read. Each FileInfo slot links back to its
 * FileSpecification, and each RelatedFile links back through its collection, so every stream
 * lookup ends in the owner's GetStream(fileName, efs). The static factories build new
 * specifications and put non-ASCII names in the UF slot.
 */
namespace GrapeCity.Documents.Pdf
{
	#region Using

	using GrapeCity.Documents.Pdf.Parser;
	using GrapeCity.Documents.Pdf.Spec;
	using GrapeCity.Documents.Pdf.Writer;
	using System;
	using System.Collections.Generic;
	using System.IO;

	#endregion Using

	internal class FileSpecification : PdfIndirectSerializableObject
	{
		#region Const

		private const bool c_DefVolatile = false;
		/// <summary>
		/// Keys that Read consumes directly. Read passes this set to CopyToExcluding so that these
		/// entries are not copied into _unknownProps, so a key newly handled in Read belongs here
		/// too.
		/// </summary>
		private static readonly HashSet<string> s_KnownProps = new HashSet<string>
		{
			"FS",
			"ID",
			"V",
			"Desc",
			"F",
			"UF",
			"DOS",
			"Mac",
			"Unix",
			"AFRelationship",
			"EF",
			"Type",
		};

		#endregion Const

		#region Fields

		private string _fileSystem;
		/// <summary>
		/// The constructor creates the five slots and nothing reassigns them, so File, UnicodeFile,
		/// DOSFile, MacFile and UnixFile are never null.
		/// </summary>
		private FileInfo _file;
		private FileInfo _unicodeFile;
		private FileInfo _DOSFile;
		private FileInfo _macFile;
		private FileInfo _unixFile;
		private FileID _ID;

		private bool _volatile;
		private string _desc;
		private string _relationship;
		/// <summary>
		/// Holds source entries outside s_KnownProps. Only Read fills it, so it stays null for
		/// specifications built by the factories.
		/// </summary>
		private PdfDict _unknownProps;

		#endregion Fields

		#region Parser

		internal class Parser : PdfObjParser<FileSpecification, object>
		{
			#region Static

			public static readonly Parser Instance = new Parser();

			#endregion Static

			#region Methods

			/// <summary>
			/// A bare string becomes the F file name with every other field left at its default.
			/// Any value holding a dictionary goes through Read. Any other value fails the parse
			/// with obj set to null.
			/// </summary>
			protected override bool TryParse(PdfParser parser, object value, out FileSpecification obj)
			{
				obj = null;
				PdfString str = value as PdfString;
				if (str != null)
				{
					obj = new FileSpecification(); // PDF32000-2008(PDF 1.7). [8.3], 8.2.1 - just for compatibility.
					obj.File.FileName = str.AsString();
					return true;
				}

				IPdfDictHolder dict = value as IPdfDictHolder;
				if (dict != null)
				{
					obj = new FileSpecification();
					obj.Read(parser.Doc, dict);
					return true;
				}

				return false;
			}

			#endregion Methods
		}

		#endregion Parser

		#region Constructor

		public FileSpecification()
		{
			_file = new FileInfo(this);
			_unicodeFile = new FileInfo(this);
			_DOSFile = new FileInfo(this);
			_macFile = new FileInfo(this);
			_unixFile = new FileInfo(this);
		}

		#endregion

		#region Methods

		internal override void Loaded(PdfDocument doc)
		{
			base.Loaded(doc);

			// Read fills the related-file collections through Add, so resetting Changed here lets
			// the flags reflect only edits made after loading.
			_file.RelatedFiles.Changed = false;
			_unicodeFile.RelatedFiles.Changed = false;
			_DOSFile.RelatedFiles.Changed = false;
			_macFile.RelatedFiles.Changed = false;
			_unixFile.RelatedFiles.Changed = false;
		}

		/// <summary>
		/// RF arrays alternate a name string and a stream reference: [(a.txt) 12 0 R (b.txt) 13 0
		/// R] yields two pairs. An empty or odd-length array is skipped as a whole.
		/// </summary>
		private void ReadRelatedFiles(PdfDocument doc, FileInfo fi, IPdfArrayHolder pah)
		{
			if (pah.Value.Count <= 0 || pah.Value.Count % 2 != 0)
				return;

			for (int i = 0; i < pah.Value.Count; i += 2)
			{
				EmbeddedFileStream efs = pah.GetObject(doc, i + 1, EmbeddedFileStream.Parser.Instance);
				// A pair is dropped when its stream does not parse. It is also dropped when its
				// stream is the one already set as the F embedded file, and that check uses _file
				// even while another slot is being filled.
				if (efs != null && _file.EmbeddedFileStream != efs)
					fi.RelatedFiles.Add(new RelatedFile(pah.GetString(i), efs));
			}
		}

		/// <summary>
		/// Missing entries leave names, description and relationship null and Volatile false.
		/// </summary>
		private void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			//Type? = FileSpec. [8.17.2]
			//CI = ? (PDF collection. [8.31.2.2])
			_fileSystem = pdh.GetName("FS", null);
			_ID = FileID.Create(doc, pdh, "ID");
			_volatile = pdh.GetBool("V", c_DefVolatile);
			_desc = pdh.GetString("Desc", null);
			_file.FileName = pdh.GetString("F", null);
			_unicodeFile.FileName = pdh.GetString("UF", null);
			_DOSFile.FileName = pdh.GetString("DOS", null);
			_macFile.FileName = pdh.GetString("Mac", null);
			_unixFile.FileName = pdh.GetString("Unix", null);
			_relationship = pdh.GetName("AFRelationship", null);

			// EF maps the same slot keys to embedded streams. RF, nested inside EF, maps them to
			// related-file arrays.
			if (pdh.TryGetDict("EF", out var efs))
			{
				_file.EmbeddedFileStream = efs.GetObject(doc, "F", EmbeddedFileStream.Parser.Instance);
				_unicodeFile.EmbeddedFileStream = efs.GetObject(doc, "UF", EmbeddedFileStream.Parser.Instance);
				_DOSFile.EmbeddedFileStream = efs.GetObject(doc, "DOS", EmbeddedFileStream.Parser.Instance);
				_macFile.EmbeddedFileStream = efs.GetObject(doc, "Mac", EmbeddedFileStream.Parser.Instance);
				_unixFile.EmbeddedFileStream = efs.GetObject(doc, "Unix", EmbeddedFileStream.Parser.Instance);

				// RF is read only after every EF entry, because ReadRelatedFiles compares against
				// _file.EmbeddedFileStream, which must already be set.
				if (efs.TryGetDict("RF", out var rfs))
				{
					if (rfs.TryGetArray("F", out var rfa))
						ReadRelatedFiles(doc, _file, rfa);
					if (rfs.TryGetArray("UF", out rfa))
						ReadRelatedFiles(doc, _unicodeFile, rfa);
					if (rfs.TryGetArray("DOS", out rfa))
						ReadRelatedFiles(doc, _DOSFile, rfa);
					if (rfs.TryGetArray("Mac", out rfa))
						ReadRelatedFiles(doc, _macFile, rfa);
					if (rfs.TryGetArray("Unix", out rfa))
						ReadRelatedFiles(doc, _unixFile, rfa);
				}
			}

			pdh.CopyToExcluding(ref _unknownProps, s_KnownProps);
		}

		/// <summary>
		/// Resolves one name/stream pair. It tries the embedded stream first, then the name as a
		/// local path, then the name rewritten from slash form to a drive path. It returns null if
		/// none of these opens, and the caller owns any stream it returns.
		/// </summary>
		internal Stream GetStream(string fileName, EmbeddedFileStream efs)
		{
			Stream stream = efs?.GetStream();
			if (stream != null)
				return stream;

			if (string.IsNullOrEmpty(fileName))
				return null;

			if (System.IO.File.Exists(fileName))
				return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

			// Path like /c/dir/file.doc is mapped back to c:/dir/file.doc
			if (!fileName.StartsWith("/"))
				return null;
			// For example, "/c/dir/file.doc" loses its leading slash to become "c/dir/file.doc",
			// and a colon inserted at index 1 gives "c:/dir/file.doc".
			string winFileName = fileName.Substring(1).Insert(1, ":");
			if (System.IO.File.Exists(winFileName))
				return new FileStream(winFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

			return null;
		}

		#endregion Methods

		#region Properties

		/// <summary>
		/// True when any slot has a direct EF stream. Related files are not counted here, unlike in
		/// FileInfo.AreEmbeddedFileStreamsReferenced.
		/// </summary>
		public bool HasEmbeddedFileStream
		{
			get
			{
				return _file.EmbeddedFileStream != null
					|| _unicodeFile.EmbeddedFileStream != null
					|| _DOSFile.EmbeddedFileStream != null
					|| MacFile.EmbeddedFileStream != null
					|| UnixFile.EmbeddedFileStream != null;
			}
		}

		/// <summary>
		/// Tries the slots in the order F, UF, DOS, Mac, Unix and returns the first stream that
		/// opens. An F entry therefore wins even when UF also resolves.
		/// </summary>
		public Stream GetStream()
		{
			var stream = _file.GetStream();
			if (stream != null)
				return stream;

			stream = _unicodeFile.GetStream();
			if (stream != null)
				return stream;

			stream = _DOSFile.GetStream();
			if (stream != null)
				return stream;

			stream = _macFile.GetStream();
			if (stream != null)
				return stream;

			stream = _unixFile.GetStream();
			if (stream != null)
				return stream;

			return null;
		}

		/// <summary>
		/// FromURI sets this to "URI" for specifications whose name is a URI.
		/// </summary>
		public string FileSystem
		{
			get
			{
				return _fileSystem;
			}
			set
			{
				if (_fileSystem == value)
					return;

				_fileSystem = value;
			}
		}

		public FileInfo File
		{
			get
			{
				return _file;
			}
		}

		public FileInfo UnicodeFile
		{
			get
			{
				return _unicodeFile;
			}
		}

		public FileInfo DOSFile
		{
			get
			{
				return _DOSFile;
			}
		}

		public FileInfo MacFile
		{
			get
			{
				return _macFile;
			}
		}

		public FileInfo UnixFile
		{
			get
			{
				return _unixFile;
			}
		}

		public FileID ID
		{
			get
			{
				return _ID;
			}
			set
			{
				if (_ID == value)
					return;

				_ID = value;
			}
		}

		public bool Volatile
		{
			get
			{
				return _volatile;
			}
			set
			{
				if (_volatile == value)
					return;

				_volatile = value;
			}
		}

		public string Desc
		{
			get
			{
				return _desc;
			}
			set
			{
				if (_desc == value)
					return;

				_desc = value;
			}
		}

		public string Relationship
		{
			get
			{
				return _relationship;
			}
			set
			{
				if (_relationship == value)
					return;

				_relationship = value;
			}
		}

		#endregion Properties

		#region Static

		#region Methods

		/// <summary>
		/// Rewrites a path that Path.IsPathRooted accepts into the slash form GetStream maps back:
		/// "C:\\dir\\a.pdf" becomes "/C/dir/a.pdf". Other names only have backslashes turned into
		/// slashes, so "dir\\a.pdf" becomes "dir/a.pdf".
		/// </summary>
		public static FileSpecification FromDOSFileName(string fileName)
		{
			if (!string.IsNullOrEmpty(fileName))
			{
				if (Path.IsPathRooted(fileName)) // absolute file name like "C:\\file.pdf".
					fileName = "/" + fileName.Replace(":", "").Replace("\\", "/"); // root+remove colon+replace backslash by slash
				else
					fileName = fileName.Replace('\\', '/'); // replace backslash by slash - like "\root\file.pdf"
			}

			FileSpecification fs = new FileSpecification();
			// An ASCII or empty name goes only into F. Otherwise UF keeps the full text and F gets
			// the ReplaceNonAscii copy with '.' as the substitute.
			if (string.IsNullOrEmpty(fileName) || Common.Util.IsAscii(fileName))
				fs.File.FileName = fileName;
			else
			{
				fs.File.FileName = Common.Util.ReplaceNonAscii(fileName, '.');
				fs.UnicodeFile.FileName = fileName;
			}
			return fs;
		}

		/// <summary>
		/// Unlike FromDOSFileName, this does not rewrite the name. A non-ASCII name goes only into
		/// UF together with the stream, leaving the F slot empty.
		/// </summary>
		public static FileSpecification FromEmbeddedStream(string fileName, EmbeddedFileStream embeddedFileStream, string description = null)
		{
			FileSpecification fs = new FileSpecification();
			fs.Desc = description;
			if (string.IsNullOrEmpty(fileName) || Common.Util.IsAscii(fileName))
			{
				fs.File.EmbeddedFileStream = embeddedFileStream;
				fs.File.FileName = fileName;
			}
			else
			{
				fs.UnicodeFile.EmbeddedFileStream = embeddedFileStream;
				fs.UnicodeFile.FileName = fileName;
			}
			return fs;
		}

		public static FileSpecification FromEmbeddedFile(EmbeddedFileStream embeddedFileStream, string description = null)
		{
			FileSpecification fs = new FileSpecification();
			fs.Desc = description;
			// The name comes only from a PdfFileStreamProvider behind the stream's data. For any
			// other data the name is null, and the stream lands in the F slot without a name.
			string fileName = ((object)embeddedFileStream.Data as PdfFileStreamProvider)?.FileName;
			if (string.IsNullOrEmpty(fileName) || Common.Util.IsAscii(fileName))
			{
				fs.File.EmbeddedFileStream = embeddedFileStream;
				fs.File.FileName = fileName;
			}
			else
			{
				fs.UnicodeFile.EmbeddedFileStream = embeddedFileStream;
				fs.UnicodeFile.FileName = fileName;
			}
			return fs;
		}

		/// <summary>
		/// No ASCII copy is made, so a non-ASCII URI is stored only in UF.
		/// </summary>
		public static FileSpecification FromURI(string uri)
		{
			FileSpecification fs = new FileSpecification();
			fs.FileSystem = "URI";
			if (Common.Util.IsAscii(uri))
				fs.File.FileName = uri;
			else
				fs.UnicodeFile.FileName = uri;
			return fs;
		}

		#endregion Methods

		#endregion Static

		#region FileInfo

		/// <summary>
		/// One name slot: a file name, an optional embedded stream and its related files. It keeps
		/// its owner so that its lookups run through the owner's GetStream(fileName, efs).
		/// </summary>
		public class FileInfo
		{
			private FileSpecification _owner;
			private string _fileName;
			private EmbeddedFileStream _embeddedFileStream;
			private RelatedFileCollection _relatedFiles;

			internal FileInfo(FileSpecification owner)
			{
				_owner = owner;
				_relatedFiles = new RelatedFileCollection(this);
			}

			/// <summary>
			/// Counts related files as well as the direct stream, so a slot with only RF entries
			/// still reports true.
			/// </summary>
			internal bool AreEmbeddedFileStreamsReferenced()
			{
				return _embeddedFileStream != null || _relatedFiles.Count > 0;
			}

			/// <summary>
			/// The slot's own name and stream come first. Related files are tried in collection
			/// order only when those yield nothing.
			/// </summary>
			public Stream GetStream()
			{
				var stream = _owner.GetStream(_fileName, _embeddedFileStream);
				if (stream != null)
					return stream;

				foreach (RelatedFile rf in _relatedFiles)
				{
					stream = rf.GetStream();
					if (stream != null)
						return stream;
				}
				return null;
			}

			public FileSpecification Owner
			{
				get
				{
					return _owner;
				}
			}

			public string FileName
			{
				get
				{
					return _fileName;
				}
				set
				{
					if (_fileName == value)
						return;

					_fileName = value;
				}
			}

			public EmbeddedFileStream EmbeddedFileStream
			{
				get
				{
					return _embeddedFileStream;
				}
				set
				{
					if (_embeddedFileStream == value)
						return;

					_embeddedFileStream = value;
				}
			}

			public RelatedFileCollection RelatedFiles
			{
				get
				{
					return _relatedFiles;
				}
			}
		}

		#endregion FileInfo

		#region RelatedFile

		/// <summary>
		/// A name/stream pair from an RF array. Its owner is set only through the IOwnedObject
		/// setter, and without an owner GetStream returns null because no FileSpecification can be
		/// reached.
		/// </summary>
		public class RelatedFile : Common.IOwnedObject
		{
			private RelatedFileCollection _owner;
			private string _fileName;
			private EmbeddedFileStream _embeddedFileStream;

			public RelatedFile(string fileName, EmbeddedFileStream embeddedFileStream)
			{
				_fileName = fileName;
				_embeddedFileStream = embeddedFileStream;
			}

			public Stream GetStream()
			{
				var fs = FileSpecification;
				if (fs != null)
					return fs.GetStream(_fileName, _embeddedFileStream);
				return null;
			}

			#region IOwnedObject Members;

			/// <summary>
			/// Follows the chain from RelatedFile to collection to FileInfo, and yields null while
			/// the file belongs to no collection.
			/// </summary>
			public FileInfo FileInfo
			{
				get
				{
					return _owner?.Owner;
				}
			}

			public FileSpecification FileSpecification
			{
				get
				{
					return FileInfo?.Owner;
				}
			}

			public string FileName
			{
				get
				{
					return _fileName;
				}
			}

			public EmbeddedFileStream EmbeddedFileStream
			{
				get
				{
					return _embeddedFileStream;
				}
			}

			object Common.IOwnedObject.Owner
			{
				get
				{
					return _owner;
				}
				set
				{
					_owner = (RelatedFileCollection)value;
				}
			}

			#endregion IOwnedObject Members;
		}

		#endregion RelatedFile

		#region RelatedFileCollection

		/// <summary>
		/// The new Owner property narrows the base owner to a FileInfo and sets it once in the
		/// constructor through a private setter.
		/// </summary>
		public class RelatedFileCollection : Common.OwnedCollection<RelatedFile>
		{
			public RelatedFileCollection(FileInfo owner)
			{
				Owner = owner;
			}

			public new FileInfo Owner
			{
				get
				{
					return (FileInfo)base.Owner;
				}
				private set
				{
					base.Owner = value;
				}
			}
		}

		#endregion RelatedFileCollection
	}
}
