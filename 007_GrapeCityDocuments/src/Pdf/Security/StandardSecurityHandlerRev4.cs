/*
 * Builds the version 4 / revision 4 standard security handler, which picks AES or RC4 from the
 * crypt filter dictionary and decides which object kinds are encrypted. Build reads the encryption
 * dictionary after the base class has parsed it, and fills the algorithm, metadata, string, stream
 * and embedded-file settings. GetStringAlgorithm and GetStreamAlgorithm then answer per object,
 * with null meaning the object is left as plain data. When no EFF entry is present, embedded files
 * follow the stream setting.
 */
using System;
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Security;

internal class StandardSecurityHandlerRev4 : StandardSecurityHandlerRev3
{
	/// <summary>
	/// Shared with the revision 5 subclass, which pins it to AES.
	/// </summary>
	private protected EncryptionAlgorithm m_EncryptionAlgorithm;

	private bool _encryptStrings;

	private bool _encryptStreams;

	/// <summary>
	/// Null means the dictionary had no EFF entry, so embedded files fall back to the stream
	/// setting.
	/// </summary>
	private bool? _encryptEmbeddedFiles;

	public StandardSecurityHandlerRev4()
	{
		m_Revision = 4;
		m_Version = 4;
		m_EncryptionKeyLength = 128;
		m_EncryptionAlgorithm = EncryptionAlgorithm.AES;
		_encryptStrings = true;
		_encryptStreams = true;
		_encryptEmbeddedFiles = null;
	}

	private bool? GetEncryptValue(IPdfDictHolder pdh, string key, bool? defValue)
	{
		if (pdh.TryGetName(key, out var value, mandatory: true) && value == "StdCF")
		{
			return true;
		}
		return defValue;
	}

	/// <summary>
	/// Build only reaches this for CFM names other than AESV2 and V2, so the base version rejects
	/// them; overrides may accept more names.
	/// </summary>
	private protected virtual void CheckCFMEntry(string value)
	{
		throw new PdfException(string.Format(Strings.Parser_UnknownEncryptionAlgorithm, value));
	}

	/// <summary>
	/// Under AES only 128 bits pass, so setting 40 throws; under RC4 the base class does the
	/// checking.
	/// </summary>
	protected override void SetEncryptionKeyLength(int value)
	{
		if (m_EncryptionAlgorithm == EncryptionAlgorithm.AES && value != 128)
		{
			throw new ArgumentException(Strings.Security_InvalidEncriptionKeyLength2);
		}
		base.SetEncryptionKeyLength(value);
	}

	/// <summary>
	/// Choosing AES resets the length to 128 without validation; choosing RC4 keeps the current
	/// length.
	/// </summary>
	protected virtual void SetEncryptionAlgorithm(EncryptionAlgorithm value)
	{
		m_EncryptionAlgorithm = value;
		if (m_EncryptionAlgorithm == EncryptionAlgorithm.AES)
		{
			m_EncryptionKeyLength = 128;
		}
	}

	internal override EncryptionAlgorithm? GetStringAlgorithm()
	{
		if (!_encryptStrings)
		{
			return null;
		}
		return m_EncryptionAlgorithm;
	}

	/// <summary>
	/// Example: with no EFF entry and StmF set to StdCF, an embedded file gets
	/// m_EncryptionAlgorithm; with EFF naming anything else, it gets null even though other streams
	/// are encrypted.
	/// </summary>
	internal override EncryptionAlgorithm? GetStreamAlgorithm(EncryptionStreamType est)
	{
		switch (est)
		{
		case EncryptionStreamType.EmbeddedFile:
			if (_encryptEmbeddedFiles.HasValue)
			{
				if (!_encryptEmbeddedFiles.Value)
				{
					return null;
				}
				return m_EncryptionAlgorithm;
			}
			if (!_encryptStreams)
			{
				return null;
			}
			return m_EncryptionAlgorithm;
		case EncryptionStreamType.Metadata:
			if (!m_EncryptMetadata)
			{
				return null;
			}
			return m_EncryptionAlgorithm;
		case EncryptionStreamType.CrossReferenceStream:
			return null;
		default:
			if (!_encryptStreams)
			{
				return null;
			}
			return m_EncryptionAlgorithm;
		}
	}

	internal override void Build(PdfDocument doc, IPdfDictHolder pdh)
	{
		base.Build(doc, pdh);
		// A missing EncryptMetadata entry counts as true.
		if (!pdh.TryGetBool("EncryptMetadata", out m_EncryptMetadata))
		{
			m_EncryptMetadata = true;
		}
		if (pdh.TryGetDict("CF", out var value))
		{
			// CF must hold exactly one filter, and only one named StdCF is read; a single filter
			// under another name leaves the algorithm unchanged.
			if (value.Value.Count != 1)
			{
				throw new PdfException(Strings.Parser_InvalidStandardSecurityHandler);
			}
			if (value.TryGetDict("StdCF", out var value2))
			{
				if (!value2.TryGetName("CFM", out var value3, mandatory: true))
				{
					throw new PdfException(Strings.Parser_InvalidStandardSecurityHandler);
				}
				switch (value3)
				{
				case "AESV2":
					m_EncryptionAlgorithm = EncryptionAlgorithm.AES;
					break;
				case "V2":
					m_EncryptionAlgorithm = EncryptionAlgorithm.RC4;
					break;
				default:
					CheckCFMEntry(value3);
					break;
				}
			}
		}
		// A missing StrF or StmF entry, or any name other than StdCF, turns off encryption for
		// that category.
		_encryptStrings = pdh.TryGetName("StrF", out var value4, mandatory: true) && value4 == "StdCF";
		_encryptStreams = pdh.TryGetName("StmF", out value4, mandatory: true) && value4 == "StdCF";
		if (pdh.TryGetName("EFF", out value4, mandatory: true))
		{
			_encryptEmbeddedFiles = value4 == "StdCF";
		}
		else
		{
			_encryptEmbeddedFiles = null;
		}
	}

	public override void AssignFrom(SecurityHandlerBase source)
	{
		base.AssignFrom(source);
		// Subclass-only settings are copied only when the source is also revision 4 or later.
		if (source is StandardSecurityHandlerRev4 standardSecurityHandlerRev)
		{
			m_EncryptionAlgorithm = standardSecurityHandlerRev.m_EncryptionAlgorithm;
			_encryptStrings = standardSecurityHandlerRev._encryptStrings;
			_encryptStreams = standardSecurityHandlerRev._encryptStreams;
			_encryptEmbeddedFiles = standardSecurityHandlerRev._encryptEmbeddedFiles;
		}
	}

	public bool EncryptMetadata
	{
		get
		{
			return m_EncryptMetadata;
		}
		set
		{
			m_EncryptMetadata = value;
		}
	}

	public EncryptionAlgorithm EncryptionAlgorithm
	{
		get
		{
			return m_EncryptionAlgorithm;
		}
		set
		{
			SetEncryptionAlgorithm(value);
		}
	}

	public bool EncryptStrings
	{
		get
		{
			return _encryptStrings;
		}
		set
		{
			_encryptStrings = value;
		}
	}

	public bool EncryptStreams
	{
		get
		{
			return _encryptStreams;
		}
		set
		{
			_encryptStreams = value;
		}
	}

	internal bool? EncryptEmbeddedFiles
	{
		get
		{
			return _encryptEmbeddedFiles;
		}
		set
		{
			_encryptEmbeddedFiles = value;
		}
	}

	/// <summary>
	/// When set, the revision 5 EncryptData uses this as the IV for every object instead of the AES
	/// instance's own IV.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte[]? AesIV
	{
		get
		{
			return m_AesIV;
		}
		set
		{
			m_AesIV = value;
		}
	}
}
