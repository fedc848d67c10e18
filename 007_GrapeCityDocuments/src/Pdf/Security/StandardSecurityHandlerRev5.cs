/*
 * Implements the revision 5 handler, which always uses AES with a 256-bit file key.
 * InitializeEncrypt turns the user and owner passwords plus salts (random unless preset) into the
 * U, UE, O, OE and Perms values. InitializeDecrypt tests a password against O, then U, to choose
 * owner or user access and unwrap the file key, then checks Perms. Build must run before
 * InitializeDecrypt so that OE, UE and Perms are loaded. Both initializers leave the file key in
 * m_AesKey, which EncryptData and DecryptData use. m_Buf is the scratch buffer for every hash
 * input.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Security;

internal class StandardSecurityHandlerRev5 : StandardSecurityHandlerRev4
{
	/// <summary>
	/// Preset 32-byte file key; when null, InitializeEncrypt generates a random one on each call.
	/// </summary>
	private byte[]? _fileEncryptionKey;

	/// <summary>
	/// Preset 8-byte salts for the U and O hashes; a null salt is replaced by fresh random bytes.
	/// </summary>
	private byte[]? _userValidationSalt;

	private byte[]? _userKeySalt;

	private byte[]? _ownerValidationSalt;

	private byte[]? _ownerKeySalt;

	/// <summary>
	/// Four bytes that fill the tail of the Perms block.
	/// </summary>
	private byte[]? _permsBytes;

	/// <summary>
	/// Wrapped keys and the Perms block, either read by Build or produced by InitializeEncrypt.
	/// </summary>
	private byte[]? _oe;

	private byte[]? _ue;

	private byte[]? _perms;

	/// <summary>
	/// Reports AES no matter what is assigned; assignments are ignored.
	/// </summary>
	internal EncryptionAlgorithm EncryptionAlgorithm
	{
		get
		{
			return EncryptionAlgorithm.AES;
		}
		set
		{
		}
	}

	internal int EncryptionKeyLength
	{
		get
		{
			return 256;
		}
		set
		{
		}
	}

	private const int c_IVLength = 16;

	public StandardSecurityHandlerRev5()
	{
		m_Revision = 5;
		m_Version = 5;
		m_EncryptionKeyLength = 256;
		m_EncryptionAlgorithm = EncryptionAlgorithm.AES;
	}

	private bool GetEncryptValue(IPdfDictHolder pdh, string key)
	{
		if (pdh.TryGetName(key, out var value, mandatory: true) && value == "StdCF")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A null password passes. Strings are measured as UTF-8, so 64 two-byte characters (128 bytes)
	/// are rejected.
	/// </summary>
	private void CheckPassword(PdfPassword? value)
	{
		if (value == null)
		{
			return;
		}
		if (value.BytesValue != null)
		{
			if (value.BytesValue.Length > 127)
			{
				throw new ArgumentException(Strings.Security_SSH5PasswordTooLong);
			}
		}
		else if (Encoding.UTF8.GetByteCount(value.StringValue) > 127)
		{
			throw new ArgumentException(Strings.Security_SSH5PasswordTooLong);
		}
	}

	private protected override void SetUserPassword(PdfPassword? value)
	{
		CheckPassword(value);
		base.SetUserPassword(value);
	}

	private protected override void SetOwnerPassword(PdfPassword? value)
	{
		CheckPassword(value);
		base.SetOwnerPassword(value);
	}

	/// <summary>
	/// AESV3 is accepted silently; any other name goes to the base check, which throws.
	/// </summary>
	private protected override void CheckCFMEntry(string value)
	{
		if (!(value == "AESV3"))
		{
			base.CheckCFMEntry(value);
		}
	}

	/// <summary>
	/// Only 256 passes; the stored length is not touched.
	/// </summary>
	protected override void SetEncryptionKeyLength(int value)
	{
		if (value != 256)
		{
			throw new ArgumentException(Strings.Security_SSH5InvalidKeyLength);
		}
	}

	protected override void SetEncryptionAlgorithm(EncryptionAlgorithm value)
	{
		if (value != EncryptionAlgorithm.AES)
		{
			throw new ArgumentException(Strings.Security_SSH5EncryptionAlgorithm);
		}
	}

	/// <summary>
	/// The first 16 bytes of the data are the IV. Example: a 48-byte input decrypts its last 32
	/// bytes.
	/// </summary>
	private protected override byte[] DecryptData(byte[] data, int length, EncryptionAlgorithm ea, int objID, int gen)
	{
		m_Aes.Key = m_AesKey;
		byte[] array = new byte[16];
		Array.Copy(data, array, array.Length);
		m_Aes.IV = array;
		using ICryptoTransform cryptoTransform = m_Aes.CreateDecryptor();
		return cryptoTransform.TransformFinalBlock(data, 16, length - 16);
	}

	/// <summary>
	/// Output is IV followed by ciphertext, the same layout that DecryptData expects.
	/// </summary>
	private protected override byte[] EncryptData(byte[] data, int length, EncryptionAlgorithm ea, int objID, int gen)
	{
		m_Aes.Key = m_AesKey;
		if (m_AesIV != null)
		{
			m_Aes.IV = m_AesIV;
		}
		using ICryptoTransform cryptoTransform = m_Aes.CreateEncryptor();
		byte[] array = cryptoTransform.TransformFinalBlock(data, 0, length);
		byte[] array2 = new byte[m_Aes.IV.Length + array.Length];
		Array.Copy(m_Aes.IV, array2, m_Aes.IV.Length);
		Array.Copy(array, 0, array2, m_Aes.IV.Length, array.Length);
		return array2;
	}

	internal override void Build(PdfDocument doc, IPdfDictHolder pdh)
	{
		base.Build(doc, pdh);
		// Loads the wrapped keys and Perms block that InitializeDecrypt needs.
		_oe = pdh.GetString("OE").ToArray();
		_ue = pdh.GetString("UE").ToArray();
		_perms = pdh.GetString("Perms").ToArray();
	}

	internal override void InitializeDecrypt(PdfDocument doc, PdfPassword? password)
	{
		byte[] array;
		if (password == null)
		{
			array = new byte[0];
		}
		else if (password.BytesValue != null)
		{
			array = password.BytesValue;
		}
		else
		{
			array = Encoding.UTF8.GetBytes(password.StringValue);
		}
		// Passwords longer than 127 bytes are truncated rather than rejected, matching the setter
		// limit.
		if (array.Length > 127)
		{
			Array.Resize(ref array, 127);
		}
		// Owner test: SHA-256 of password + O[32..40] + all of U, compared with O[0..32].
		byte[] array2;
		using (SHA256 sHA = SHA256.Create())
		{
			Array.Copy(array, 0, m_Buf, 0, array.Length);
			Array.Copy(m_OwnerKey, 32, m_Buf, array.Length, 8);
			Array.Copy(m_UserKey, 0, m_Buf, array.Length + 8, m_UserKey.Length);
			array2 = sHA.ComputeHash(m_Buf, 0, array.Length + 8 + m_UserKey.Length);
		}
		if (GrapeCity.Documents.Common.Util.AreBytesEqual(array2, 0, m_OwnerKey, 0, 32))
		{
			m_AccessType = GrapeCity.Documents.Pdf.Security.AccessType.Owner;
			byte[] array3;
			// Owner key hash uses O[40..48] as salt; decrypting OE with a zero IV and no padding
			// yields the file key.
			using (SHA256 sHA2 = SHA256.Create())
			{
				Array.Copy(array, 0, m_Buf, 0, array.Length);
				Array.Copy(m_OwnerKey, 40, m_Buf, array.Length, 8);
				Array.Copy(m_UserKey, 0, m_Buf, array.Length + 8, m_UserKey.Length);
				array3 = sHA2.ComputeHash(m_Buf, 0, array.Length + 8 + m_UserKey.Length);
			}
			using Aes aes = Aes.Create();
			aes.Key = array3;
			aes.Padding = PaddingMode.None;
			aes.IV = new byte[aes.BlockSize / 8];
			using ICryptoTransform cryptoTransform = aes.CreateDecryptor();
			array2 = cryptoTransform.TransformFinalBlock(_oe, 0, _oe.Length);
		}
		else
		{
			// User test: SHA-256 of password + U[32..40], without U appended, compared with
			// U[0..32].
			using (SHA256 sHA3 = SHA256.Create())
			{
				Array.Copy(array, 0, m_Buf, 0, array.Length);
				Array.Copy(m_UserKey, 32, m_Buf, array.Length, 8);
				array2 = sHA3.ComputeHash(m_Buf, 0, array.Length + 8);
			}
			if (GrapeCity.Documents.Common.Util.AreBytesEqual(array2, 0, m_UserKey, 0, 32))
			{
				m_AccessType = GrapeCity.Documents.Pdf.Security.AccessType.User;
				byte[] array4;
				using (SHA256 sHA4 = SHA256.Create())
				{
					Array.Copy(array, 0, m_Buf, 0, array.Length);
					Array.Copy(m_UserKey, 40, m_Buf, array.Length, 8);
					array4 = sHA4.ComputeHash(m_Buf, 0, array.Length + 8);
				}
				using Aes aes2 = Aes.Create();
				aes2.Key = array4;
				aes2.Padding = PaddingMode.None;
				aes2.IV = new byte[aes2.BlockSize / 8];
				using ICryptoTransform cryptoTransform2 = aes2.CreateDecryptor();
				array2 = cryptoTransform2.TransformFinalBlock(_ue, 0, _ue.Length);
			}
			else
			{
				// Access is marked invalid before throwing, so callers can inspect it after the
				// exception.
				m_AccessType = GrapeCity.Documents.Pdf.Security.AccessType.InvalidPassword;
				throw new PdfPasswordException();
			}
		}
		// The recovered key must decrypt Perms to a block whose marker bytes 9..11 match, and
		// whose bytes 0..3, read little-endian, equal m_Permissons; otherwise the handler is
		// rejected.
		using (Aes aes3 = Aes.Create())
		{
			aes3.Key = array2;
			aes3.Mode = CipherMode.ECB;
			aes3.Padding = PaddingMode.None;
			aes3.IV = new byte[aes3.BlockSize / 8];
			using ICryptoTransform cryptoTransform3 = aes3.CreateDecryptor();
			byte[] array5 = cryptoTransform3.TransformFinalBlock(_perms, 0, _perms.Length);
			if (array5[9] != 97 || array5[10] != 100 || array5[11] != 98)
			{
				throw new PdfException(Strings.Security_InvalidStandardSecurityHandler5);
			}
			if ((array5[0] | (array5[1] << 8) | (array5[2] << 16) | (array5[3] << 24)) != (int)m_Permissons)
			{
				throw new PdfException(Strings.Security_InvalidStandardSecurityHandler5);
			}
		}
		// The file key is stored only after the Perms check passes.
		m_AesKey = array2;
	}

	/// <summary>
	/// A preset array is returned as-is and not copied.
	/// </summary>
	private byte[] GetBytes(byte[]? bytes, int length)
	{
		if (bytes != null)
		{
			return bytes;
		}
		byte[] array = new byte[length];
		RandomNumberGenerator.Fill(array);
		return array;
	}

	internal override void InitializeEncrypt(PdfDocument doc)
	{
		// Null or empty passwords become zero-length byte arrays.
		byte[] array = ((!string.IsNullOrEmpty(UserPassword)) ? Encoding.UTF8.GetBytes(UserPassword) : new byte[0]);
		byte[] array2 = ((!string.IsNullOrEmpty(OwnerPassword)) ? Encoding.UTF8.GetBytes(OwnerPassword) : new byte[0]);
		byte[] bytes = GetBytes(_fileEncryptionKey, 32);
		byte[] bytes2 = GetBytes(_userValidationSalt, 8);
		byte[] bytes3 = GetBytes(_userKeySalt, 8);
		// U is 48 bytes: SHA-256 of password + validation salt (32 bytes), then the validation
		// salt (8), then the key salt (8).
		using (SHA256 sHA = SHA256.Create())
		{
			Array.Copy(array, 0, m_Buf, 0, array.Length);
			Array.Copy(bytes2, 0, m_Buf, array.Length, bytes2.Length);
			byte[] array3 = sHA.ComputeHash(m_Buf, 0, array.Length + bytes2.Length);
			m_UserKey = new byte[48];
			Array.Copy(array3, m_UserKey, array3.Length);
			Array.Copy(bytes2, 0, m_UserKey, array3.Length, bytes2.Length);
			Array.Copy(bytes3, 0, m_UserKey, array3.Length + bytes2.Length, bytes3.Length);
		}
		byte[] array4;
		using (SHA256 sHA2 = SHA256.Create())
		{
			Array.Copy(array, 0, m_Buf, 0, array.Length);
			Array.Copy(bytes3, 0, m_Buf, array.Length, bytes3.Length);
			array4 = sHA2.ComputeHash(m_Buf, 0, array.Length + bytes3.Length);
		}
		// UE wraps the 32-byte file key, which is exactly two AES blocks, so no padding is needed.
		// The key is SHA-256 of password + user key salt, with a zero IV.
		using (Aes aes = Aes.Create())
		{
			aes.Key = array4;
			aes.Padding = PaddingMode.None;
			aes.IV = new byte[aes.BlockSize / 8];
			using ICryptoTransform cryptoTransform = aes.CreateEncryptor();
			_ue = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
		}
		byte[] bytes4 = GetBytes(_ownerValidationSalt, 8);
		byte[] bytes5 = GetBytes(_ownerKeySalt, 8);
		// O is built like U, but its hash also covers all 48 bytes of U, so U must be computed
		// first.
		using (SHA256 sHA3 = SHA256.Create())
		{
			Array.Copy(array2, 0, m_Buf, 0, array2.Length);
			Array.Copy(bytes4, 0, m_Buf, array2.Length, bytes4.Length);
			Array.Copy(m_UserKey, 0, m_Buf, array2.Length + bytes4.Length, m_UserKey.Length);
			byte[] array3 = sHA3.ComputeHash(m_Buf, 0, array2.Length + bytes4.Length + m_UserKey.Length);
			m_OwnerKey = new byte[48];
			Array.Copy(array3, m_OwnerKey, array3.Length);
			Array.Copy(bytes4, 0, m_OwnerKey, array3.Length, bytes4.Length);
			Array.Copy(bytes5, 0, m_OwnerKey, array3.Length + bytes4.Length, bytes5.Length);
		}
		using (SHA256 sHA4 = SHA256.Create())
		{
			Array.Copy(array2, 0, m_Buf, 0, array2.Length);
			Array.Copy(bytes5, 0, m_Buf, array2.Length, bytes5.Length);
			Array.Copy(m_UserKey, 0, m_Buf, array2.Length + bytes5.Length, m_UserKey.Length);
			array4 = sHA4.ComputeHash(m_Buf, 0, array2.Length + bytes5.Length + m_UserKey.Length);
		}
		using (Aes aes2 = Aes.Create())
		{
			aes2.Key = array4;
			aes2.Padding = PaddingMode.None;
			aes2.IV = new byte[aes2.BlockSize / 8];
			using ICryptoTransform cryptoTransform2 = aes2.CreateEncryptor();
			_oe = cryptoTransform2.TransformFinalBlock(bytes, 0, bytes.Length);
		}
		// Perms bytes 0..7 hold the permissions little-endian with the upper four bytes forced to
		// 0xFF. Example: -3904 (0xFFFFF0C0) gives C0 F0 FF FF FF FF FF FF.
		ulong num = (uint)m_Permissons | 0xFFFFFFFF00000000uL;
		for (int i = 0; i < 8; i++)
		{
			m_Buf[i] = (byte)(num & 0xFF);
			num >>= 8;
		}
		// Byte 8 records EncryptMetadata, and bytes 9..11 are the marker that InitializeDecrypt
		// checks.
		m_Buf[8] = (m_EncryptMetadata ? ((byte)84) : ((byte)70));
		m_Buf[9] = 97;
		m_Buf[10] = 100;
		m_Buf[11] = 98;
		byte[] bytes6 = GetBytes(_permsBytes, 4);
		m_Buf[12] = bytes6[0];
		m_Buf[13] = bytes6[1];
		m_Buf[14] = bytes6[2];
		m_Buf[15] = bytes6[3];
		// The single 16-byte block is encrypted under the file key in ECB mode.
		using (Aes aes3 = Aes.Create())
		{
			aes3.Key = bytes;
			aes3.Mode = CipherMode.ECB;
			aes3.Padding = PaddingMode.None;
			aes3.IV = new byte[aes3.BlockSize / 8];
			using ICryptoTransform cryptoTransform3 = aes3.CreateEncryptor();
			_perms = cryptoTransform3.TransformFinalBlock(m_Buf, 0, 16);
		}
		m_AesKey = bytes;
	}

	/// <summary>
	/// Key length and algorithm are forced back to 256-bit AES whatever the source holds; preset
	/// salts and key are shared by reference.
	/// </summary>
	public override void AssignFrom(SecurityHandlerBase source)
	{
		base.AssignFrom(source);
		m_EncryptionKeyLength = 256;
		m_EncryptionAlgorithm = EncryptionAlgorithm.AES;
		if (source is StandardSecurityHandlerRev5 standardSecurityHandlerRev)
		{
			_fileEncryptionKey = standardSecurityHandlerRev._fileEncryptionKey;
			_userValidationSalt = standardSecurityHandlerRev._userValidationSalt;
			_userKeySalt = standardSecurityHandlerRev._userKeySalt;
			_ownerValidationSalt = standardSecurityHandlerRev._ownerValidationSalt;
			_ownerKeySalt = standardSecurityHandlerRev._ownerKeySalt;
			_permsBytes = standardSecurityHandlerRev._permsBytes;
		}
	}

	/// <summary>
	/// Accepts null or exactly 4 bytes; any other length throws ArgumentException.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte[]? PermsBytes
	{
		get
		{
			return _permsBytes;
		}
		set
		{
			if (value != null && value.Length != 4)
			{
				throw new ArgumentException();
			}
			_permsBytes = value;
		}
	}

	/// <summary>
	/// Salt setters accept null or exactly 8 bytes.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte[]? UserValidationSalt
	{
		get
		{
			return _userValidationSalt;
		}
		set
		{
			if (value != null && value.Length != 8)
			{
				throw new ArgumentException();
			}
			_userValidationSalt = value;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte[]? UserKeySalt
	{
		get
		{
			return _userKeySalt;
		}
		set
		{
			if (value != null && value.Length != 8)
			{
				throw new ArgumentException();
			}
			_userKeySalt = value;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte[]? OwnerValidationSalt
	{
		get
		{
			return _ownerValidationSalt;
		}
		set
		{
			if (value != null && value.Length != 8)
			{
				throw new ArgumentException();
			}
			_ownerValidationSalt = value;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte[]? OwnerKeySalt
	{
		get
		{
			return _ownerKeySalt;
		}
		set
		{
			if (value != null && value.Length != 8)
			{
				throw new ArgumentException();
			}
			_ownerKeySalt = value;
		}
	}

	/// <summary>
	/// Accepts null or exactly 32 bytes, the size used as the AES-256 key.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public byte[]? FileEncryptionKey
	{
		get
		{
			return _fileEncryptionKey;
		}
		set
		{
			if (value != null && value.Length != 32)
			{
				throw new ArgumentException();
			}
			_fileEncryptionKey = value;
		}
	}
}
