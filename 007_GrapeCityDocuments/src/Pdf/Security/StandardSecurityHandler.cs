/*
 * Implements the PDF standard password security handler used by the revision-specific subclasses.
 * It derives the owner (O) and user (U) check strings and the general encryption key from 32-byte
 * padded passwords using MD5 and RC4, and then encrypts or decrypts each string or stream with RC4
 * or AES. Build loads R, O, U and P from an encryption dictionary. InitializeDecrypt then tests a
 * password against U, and falls back to treating it as the owner password, while InitializeEncrypt
 * computes O and U from the stored passwords. Both initializers fill _rc4Key and m_AesKey, which
 * every later EncryptData and DecryptData call extends with object bytes, so one of them must run
 * first. All these calls share one MD5, one RC4 and one AES instance, and the scratch buffer
 * m_Buf.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Security
{
    // PDF 1.4, 3.5 - 3.6
    internal abstract class StandardSecurityHandler : SecurityHandlerBase
    {
        /// <summary>
        /// These are the permission flags kept in the P entry. The single-bit members are tested
        /// and set one at a time. The masks group bits so that a subclass can clear a whole group
        /// before setting its new value.
        /// </summary>
        internal enum Permissions : uint
        {
            /// <summary>
            /// Every bit is set except the two lowest, so a new handler starts with all permissions
            /// granted.
            /// </summary>
            All = 0xFFFFFFFC,
            /// <summary>
            /// This covers 0x100 through 0x800, the range that holds FillFieldValues,
            /// ExtractContentDisabilities, AssembleDocument and QualityPrint.
            /// </summary>
            Revision3Permissions = 0xF00,
            /// <summary>
            /// This is Print (0x4) plus QualityPrint (0x800).
            /// </summary>
            PrintingMask = 0x804,
            /// <summary>
            /// This is CreateModifyFormFields 0x8 + CreateModifyAnnotationsFillFieldValues 0x20 +
            /// FillFieldValues 0x100 + AssembleDocument 0x400 = 0x528.
            /// </summary>
            EditingMask = 0x528,
            /// <summary>
            /// This is ExtractContent 0x10 plus ExtractContentDisabilities 0x200.
            /// </summary>
            CopyContentMask = 0x210,

            // 3.5.2
            Print = (1 << 2),
            CreateModifyFormFields = (1 << 3),
            ExtractContent = (1 << 4),
            CreateModifyAnnotationsFillFieldValues = (1 << 5),

            // Revision 3
            FillFieldValues = 0x100,
            ExtractContentDisabilities = (1 << 9),
            AssembleDocument = (1 << 10),
            QualityPrint = (1 << 11)
        }

        // PDF 1.4: table 3.15
        private static readonly byte[] s_PasswordPadding = new byte[]
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
        };

        /// <summary>
        /// Scratch buffer for MD5 inputs. The key methods grow it when their input would not fit
        /// and otherwise overwrite it, so its contents mean something only within one call.
        /// </summary>
        private protected byte[] m_Buf = new byte[1024];
        /// <summary>
        /// Holds the general encryption key followed by five slots. DecryptData and EncryptData
        /// overwrite those slots with the object number and generation on each RC4 call.
        /// </summary>
        byte[] _rc4Key;
        MD5 _md5;
        RC4 _rc4;
        /// <summary>
        /// Same layout as the RC4 key buffer, plus four fixed trailing bytes after the per-object
        /// slots. Its MD5 hash becomes the AES key.
        /// </summary>
        private protected byte[] m_AesKey;
        private protected Aes m_Aes;

        internal int m_Revision;
        internal Permissions m_Permissons = Permissions.All;
        internal bool m_EncryptMetadata = true;
        /// <summary>
        /// Optional IV for AES encryption. When it is null, EncryptData uses whatever IV the Aes
        /// instance already holds.
        /// </summary>
        internal byte[] m_AesIV;

        /// <summary>
        /// Raw bytes of the O entry, either read by Build or computed by InitializeEncrypt. They
        /// are also hashed into the general key.
        /// </summary>
        private protected byte[] m_OwnerKey;
        /// <summary>
        /// Raw bytes of the U entry, compared with the value recomputed from a candidate password.
        /// </summary>
        private protected byte[] m_UserKey;

        /// <summary>
        /// Null until InitializeDecrypt runs, then set to User, Owner or InvalidPassword.
        /// </summary>
        private protected AccessType? m_AccessType;

        private PdfPassword _userPassword;
        private PdfPassword _ownerPassword;

        /// <summary>
        /// Creates the hashing and cipher instances that every key derivation and per-object call
        /// reuses.
        /// </summary>
        internal StandardSecurityHandler()
        {
            _md5 = System.Security.Cryptography.MD5.Create();
            _rc4 = new RC4();
            m_Aes = Aes.Create();
            m_Filter = "Standard";
        }

        /// <summary>
        /// Builds the 32-byte form of a password that every key calculation takes. It is the
        /// password bytes, cut off or filled out with the leading bytes of the padding table. For
        /// example, a 5-byte password keeps its 5 bytes and takes the first 27 padding bytes. A
        /// 40-byte password is cut to its first 32 bytes, and a null password yields the padding
        /// table itself.
        /// </summary>
        private byte[] GetPaddedPassword(PdfPassword password)
        {
            // 3.5.2

            var padded = new byte[32];

            if (password == null)
            {
                Array.Copy(s_PasswordPadding, padded, 0x20);
            }
            else
            {
                byte[] passwordArray;

                // Explicit password bytes take precedence over the string form.
                if (password.BytesValue != null)
                {
                    passwordArray = password.BytesValue;
                }
                else
                {
                    try
                    {
                        // convert from utf - 16 to default 
                        passwordArray = Encoding.Convert(Encoding.Unicode, Encoding.Default, Encoding.Unicode.GetBytes(password.StringValue));
                    }
                    catch
                    {
                        // cannot convert, just get a byte copy of the string 
                        passwordArray = new byte[password.StringValue.Length];
                        for (int i = 0; i < password.StringValue.Length; i++)
                            passwordArray[i] = (byte)password.StringValue[i]; // Will truncate to 0x00FF while cutting off high bits
                    }
                }

                if (passwordArray.Length < 32)
                {
                    Array.Copy(passwordArray, padded, passwordArray.Length);
                    // The padding fills exactly the bytes the password leaves free, so the result
                    // is 32 bytes in every branch.
                    Array.Copy(s_PasswordPadding, 0, padded, passwordArray.Length, 32 - passwordArray.Length);
                }
                else
                {
                    Array.Copy(passwordArray, padded, 32);
                }
            }

            return padded;
        }

        /// <summary>
        /// Computes the U value for a given general key. Revision 2 RC4-encrypts the 32-byte
        /// padding table with the key. Revision 3 and later hash the padding table plus the
        /// permanent ID with MD5, put the 16-byte hash at the start of a 32-byte array, and then
        /// run RC4 twenty times with the key XORed by pass numbers 0 through 19. Any other revision
        /// throws.
        /// </summary>
        private byte[] CalculateUserKey(byte[] permanentID, byte[] generalEncyptionKey)
        {
            if (m_Revision == 2)
            {
                _rc4.SetKey(generalEncyptionKey);
                var userKey = (byte[])s_PasswordPadding.Clone();
                _rc4.Process(userKey);
                return userKey;
            }
            else if (m_Revision >= 3)
            {
                // The input is the 32 padding bytes plus the permanent ID if there is one. The
                // shared buffer grows only when it is too small.
                int required = s_PasswordPadding.Length + (permanentID?.Length ?? 0);
                if (m_Buf.Length < required)
                    m_Buf = new byte[required];
                int count = 0;
                Array.Copy(s_PasswordPadding, 0, m_Buf, count, s_PasswordPadding.Length);
                count += s_PasswordPadding.Length;
                if (permanentID != null)
                {
                    Array.Copy(permanentID, 0, m_Buf, count, permanentID.Length);
                    count += permanentID.Length;
                }
                _md5.Initialize();
                var hash = _md5.ComputeHash(m_Buf, 0, count);

                var userKey = new byte[32];
                Array.Copy(hash, 0, userKey, 0, 16);
                for (int i = 16; i < 32; i++)
                    m_Buf[i] = 0;

                var xorKeyGenEncKey = new byte[generalEncyptionKey.Length];
                // Pass i uses each key byte XORed with i, so pass 0 uses the key unchanged. For
                // example, key byte 0x3A becomes 0x3B in pass 1. Each pass feeds the same array to
                // RC4 with the next derived key.
                for (int i = 0; i < 20; i++)
                {
                    for (int j = 0; j < generalEncyptionKey.Length; j++)
                        xorKeyGenEncKey[j] = (byte)(generalEncyptionKey[j] ^ i);
                    _rc4.SetKey(xorKeyGenEncKey);
                    _rc4.Process(userKey);
                }

                return userKey;
            }
            throw new PdfException(String.Format(Strings.Parser_StandardSecurityHandlerUnsupportedRevision, m_Revision));
        }

        /// <summary>
        /// Derives the general encryption key. The MD5 input is the padded password, then O, then P
        /// as four bytes, then the permanent ID. For revision 4 or later with metadata left
        /// unencrypted, four 0xFF bytes follow. Revision 3 and later then rehash the first n bytes
        /// 50 times, where n is the key length in bytes. The first n bytes of the final hash are
        /// the key, for example n = 16 for 128 bits and n = 5 for 40 bits.
        /// </summary>
        private byte[] CalculateGeneralEncryptionKey(byte[] permanentID, byte[] paddedPassword)
        {
            // The buffer is sized for the largest case: 32 padded bytes, O, four permission bytes,
            // the ID and four optional metadata bytes.
            int required = paddedPassword.Length + m_OwnerKey.Length + 4 + (permanentID?.Length ?? 0) + 4;
            if (m_Buf.Length < required)
                m_Buf = new byte[required];
            int count = 0;
            Array.Copy(paddedPassword, m_Buf, paddedPassword.Length);
            count += paddedPassword.Length;
            Array.Copy(m_OwnerKey, 0, m_Buf, count, m_OwnerKey.Length);
            count += m_OwnerKey.Length;
            // Permissions go in least significant byte first, so 0xFFFFFFD4 is written as D4 FF FF
            // FF.
            m_Buf[count++] = (byte)((uint)m_Permissons & 0xFF);
            m_Buf[count++] = (byte)(((uint)m_Permissons >> 8) & 0xFF);
            m_Buf[count++] = (byte)(((uint)m_Permissons >> 16) & 0xFF);
            m_Buf[count++] = (byte)(((uint)m_Permissons >> 24) & 0xFF);
            if (permanentID != null)
            {
                Array.Copy(permanentID, 0, m_Buf, count, permanentID.Length);
                count += permanentID.Length;
            }
            if (m_Revision >= 4 && m_EncryptMetadata == false)
            {
                m_Buf[count++] = 0xFF;
                m_Buf[count++] = 0xFF;
                m_Buf[count++] = 0xFF;
                m_Buf[count++] = 0xFF;
            }

            _md5.Initialize();
            var hash = _md5.ComputeHash(m_Buf, 0, count);

            // If document metadata is not being encrypted, pass 4 bytes with a value of 0xFFFFFFFF to the MD5 hash function.
            // 3.5.2, algorithm 3.2, step 6

            // If revision is 3 or greater, do the following 50 times: Take the output from the previous MD5 hash 
            // and pass the first n bytes of the output as input into a new MD5 hash, where n is the number of bytes of
            // the encryption key as defined by the value of the encryption dictionary's Length entry. 
            int keyLength = m_EncryptionKeyLength / 8;
            if (m_Revision >= 3)
            {
                for (int i = 0; i < 50; i++)
                {
                    // The Rev3 setter and Build accept only 40 to 128 bits, so n fits within the
                    // 16-byte MD5 hash that is copied here.
                    Array.Copy(hash, m_Buf, keyLength);
                    _md5.Initialize();
                    hash = _md5.ComputeHash(m_Buf, 0, keyLength);
                }
            }

            // 3.5.2, algorithm 3.2, step 8
            var key = new byte[keyLength];
            Array.Copy(hash, key, keyLength);
            return key;
        }

        /// <summary>
        /// Hashes a padded owner password with MD5 and keeps the first n bytes as the RC4 key for
        /// O. Revision 3 and later add 50 more rounds over the whole 16-byte hash first. This is
        /// used both when writing O and when testing a candidate owner password.
        /// </summary>
        private byte[] CalculateInitialOwnerPasswordKeyBytes(byte[] paddedPassword)
        {
            _md5.Initialize();
            var hash = _md5.ComputeHash(paddedPassword);
            if (m_Revision >= 3)
            {
                for (int i = 0; i < 50; i++)
                {
                    _md5.Initialize();
                    hash = _md5.ComputeHash(hash);
                }
            }
            var key = new byte[m_EncryptionKeyLength / 8];
            Array.Copy(hash, key, key.Length);
            return key;
        }

        /// <summary>
        /// Recomputes U from a candidate padded password and compares it with the stored U. The
        /// array lengths must match first. After that, revision 2 compares all 32 bytes and later
        /// revisions compare only the first 16.
        /// </summary>
        private bool IsUserPassword(byte[] permanentID, byte[] paddedPassword)
        {
            var generalEncryptionKey = CalculateGeneralEncryptionKey(permanentID, paddedPassword);
            var ek = CalculateUserKey(permanentID, generalEncryptionKey);
            if (m_UserKey.Length != ek.Length)
                return false;

            var length = m_Revision == 2 ? 32 : 16;
            for (int i = 0; i < length; i++)
            {
                if (m_UserKey[i] != ek[i])
                    return false;
            }
            return true;
        }

        // PDF 1.4, 3.5.2, Algorithm 3.3.
        private byte[] CalculateOwnerKey(byte[] ownerPassword, byte[] userPassword)
        {           
            // 3.3 - step 3
            var paddedOwnerPassword = CalculateInitialOwnerPasswordKeyBytes(ownerPassword);

            // 3.3 - step 5
            var ownerKey = (byte[])userPassword.Clone();
            // O is built by RC4-encrypting the padded user password with a key hashed from the
            // padded owner password. Revision 3 and later add 19 more passes, which
            // IsOwnerPassword undoes in reverse order.
            _rc4.SetKey(paddedOwnerPassword);
            _rc4.Process(ownerKey);

            // 3.3 - step 6
            if (m_Revision >= 3)
            {
                // 3.3 - step 7
                var xorKeyPaddedOwnerPassword = new byte[paddedOwnerPassword.Length];
                // The loop starts at 1 because the pass above already used the key unchanged,
                // which is the same as XOR with 0.
                for (int i = 1; i <= 19; i++)
                {
                    for (int j = 0; j < paddedOwnerPassword.Length; j++)
                        xorKeyPaddedOwnerPassword[j] = (byte)(paddedOwnerPassword[j] ^ i);
                    _rc4.SetKey(xorKeyPaddedOwnerPassword);
                    _rc4.Process(ownerKey);
                }
            }
            return ownerKey;
        }

        /// <summary>
        /// Tests a candidate owner password by decrypting O back to the padded user password it
        /// would have been built from, then checking that result as a user password. The recovered
        /// bytes are returned through userPassword so the caller can derive the key from them.
        /// </summary>
        private bool IsOwnerPassword(byte[] permanentID, byte[] paddedPassword, out byte[] userPassword)
        {
            var paddedOwnerPassword = CalculateInitialOwnerPasswordKeyBytes(paddedPassword);
            
            // 3.5.2, algorithm 3.7, step 2
            userPassword = (byte[])m_OwnerKey.Clone();
            if (m_Revision == 2)
            {
                // 3.5.2, algorithm 3.7, step 2B
                _rc4.SetKey(paddedOwnerPassword);
                _rc4.Process(userPassword);
            }
            else if (m_Revision >= 3)
            {
                // 3.5.2, algorithm 3.7, step 2D
                var xorKeyPaddedOwnerPassword = new byte[paddedOwnerPassword.Length];
                // Runs passes 19 down to 0, the reverse of the 0 through 19 order used when O was
                // built. Each RC4 layer is removed in the opposite order it was added.
                for (int i = 19; i >= 0; i--)
                {
                    for (int j = 0; j < paddedOwnerPassword.Length; j++)
                        xorKeyPaddedOwnerPassword[j] = (byte)(paddedOwnerPassword[j] ^ i);
                    _rc4.SetKey(xorKeyPaddedOwnerPassword);
                    _rc4.Process(userPassword);
                }
            }
            else
            {
                throw new PdfException(String.Format(Strings.Parser_StandardSecurityHandlerUnsupportedRevision, m_Revision));
            }

            return IsUserPassword(permanentID, userPassword);
        }

        /// <summary>
        /// Virtual hooks that store a password for InitializeEncrypt to use later. Subclasses can
        /// override them to react to the change.
        /// </summary>
        private protected virtual void SetUserPassword(PdfPassword value)
        {
            _userPassword = value;
        }

        private protected virtual void SetOwnerPassword(PdfPassword value)
        {
            _ownerPassword = value;
        }

        /// <summary>
        /// Decrypts one object's bytes. The low three bytes of objID and the low two of gen go into
        /// the slots after the general key, and then the whole key buffer is hashed with MD5. RC4
        /// uses the first min(n + 5, 16) hash bytes: 10 for a 40-bit key and 16 for a 128-bit key.
        /// AES uses the full hash as its key, treats the first block as the IV, and decrypts the
        /// remaining length minus one block. A prior Initialize call must have created the key
        /// buffers.
        /// </summary>
        private protected virtual byte[] DecryptData(byte[] data, int length, EncryptionAlgorithm ea, int objID, int gen)
        {
            // Step 1 
            // add the following bytes to key.
            int keyLength = m_EncryptionKeyLength / 8;
            var count = keyLength;
            switch (ea)
            {
                case EncryptionAlgorithm.RC4:
                    // For example, objID 0x012345 with gen 0 writes 45 23 01 00 00.
                    _rc4Key[count++] = (byte)(objID & 0xFF);
                    _rc4Key[count++] = (byte)((objID >> 8) & 0xFF);
                    _rc4Key[count++] = (byte)((objID >> 16) & 0xFF);
                    _rc4Key[count++] = (byte)(gen & 0xFF);
                    _rc4Key[count++] = (byte)((gen >> 8) & 0xFF);
                    _md5.Initialize();
                    var hash = _md5.ComputeHash(_rc4Key);
                    _rc4.SetKey(hash, 0, Math.Min(keyLength + 5, 16));
                    var rc4Result = (byte[])data.Clone();
                    _rc4.Process(rc4Result);
                    return rc4Result;

                case EncryptionAlgorithm.AES:
                    m_AesKey[count++] = (byte)(objID & 0xFF);
                    m_AesKey[count++] = (byte)((objID >> 8) & 0xFF);
                    m_AesKey[count++] = (byte)((objID >> 16) & 0xFF);
                    m_AesKey[count++] = (byte)(gen & 0xFF);
                    m_AesKey[count++] = (byte)((gen >> 8) & 0xFF);

                    _md5.Initialize();
                    var aesHash = _md5.ComputeHash(m_AesKey);

                    m_Aes.Key = aesHash;

                    var blockSize = m_Aes.BlockSize / 8;
                    var initVector = new byte[blockSize];
                    Array.Copy(data, 0, initVector, 0, initVector.Length);
                    m_Aes.IV = initVector;
                    using (var decryptor = m_Aes.CreateDecryptor())
                    {
                        // TransformFinalBlock also removes the padding, so the result is shorter
                        // than the input. DecryptString trims the string to match.
                        return decryptor.TransformFinalBlock(data, blockSize, length - blockSize);
                    }

                default:
                    break;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Mirrors DecryptData with the same per-object key derivation. RC4 output keeps the
        /// input's length. AES encrypts the first length bytes and returns the IV followed by the
        /// ciphertext, which is the layout DecryptData expects.
        /// </summary>
        private protected virtual byte[] EncryptData(byte[] data, int length, EncryptionAlgorithm ea, int objID, int gen)
        {
            // Step 1 
            // add the following bytes to key.
            int keyLength = m_EncryptionKeyLength / 8;
            var count = keyLength;

            switch (ea)
            {
                case EncryptionAlgorithm.RC4:
                    _rc4Key[count++] = (byte)(objID & 0xFF);
                    _rc4Key[count++] = (byte)((objID >> 8) & 0xFF);
                    _rc4Key[count++] = (byte)((objID >> 16) & 0xFF);
                    _rc4Key[count++] = (byte)(gen & 0xFF);
                    _rc4Key[count++] = (byte)((gen >> 8) & 0xFF);
                    _md5.Initialize();
                    var hash = _md5.ComputeHash(_rc4Key);
                    _rc4.SetKey(hash, 0, Math.Min(keyLength + 5, 16));
                    var rc4Result = (byte[])data.Clone();
                    _rc4.Process(rc4Result);
                    return rc4Result;

                case EncryptionAlgorithm.AES:
                    m_AesKey[count++] = (byte)(objID & 0xFF);
                    m_AesKey[count++] = (byte)((objID >> 8) & 0xFF);
                    m_AesKey[count++] = (byte)((objID >> 16) & 0xFF);
                    m_AesKey[count++] = (byte)(gen & 0xFF);
                    m_AesKey[count++] = (byte)((gen >> 8) & 0xFF);

                    _md5.Initialize();
                    var aesHash = _md5.ComputeHash(m_AesKey);

                    m_Aes.Key = aesHash;
                    // Whichever IV is in effect is written at the start of the output, so a reader
                    // can recover it.
                    if (m_AesIV != null)
                        m_Aes.IV = m_AesIV;

                    using (var encryptor = m_Aes.CreateEncryptor())
                    {
                        var res = encryptor.TransformFinalBlock(data, 0, length);
                        var aesResult = new byte[m_Aes.IV.Length + res.Length];
                        Array.Copy(m_Aes.IV, aesResult, m_Aes.IV.Length);
                        Array.Copy(res, 0, aesResult, m_Aes.IV.Length, res.Length);
                        return aesResult;
                    }

                default:
                    break;
            }
            throw new InvalidOperationException();
        }

        #region SecurityHandler
        /// <summary>
        /// Reads the revision, O, U and P after the base Build. P is reinterpreted as the unsigned
        /// flag set, so -4 becomes 0xFFFFFFFC.
        /// </summary>
        internal override void Build(PdfDocument doc, IPdfDictHolder pdh)
        {
            base.Build(doc, pdh);
            m_Revision = pdh.GetInt("R");
            m_OwnerKey = pdh.GetString("O").ToArray();
            m_UserKey = pdh.GetString("U").ToArray();
            m_Permissons = (Permissions)pdh.GetInt("P");
        }

        /// <summary>
        /// Prepares the handler for writing. It computes O from the padded owner and user
        /// passwords, then derives the general key from the user password and the permanent ID when
        /// the document has a file ID. It then computes U from that key and fills both key buffers.
        /// O must be computed before the general key, because the key hash reads m_OwnerKey.
        /// </summary>
        internal override void InitializeEncrypt(PdfDocument doc)
        {
            var paddedOwnerPassword = GetPaddedPassword(_ownerPassword);
            var paddedUserPassword = GetPaddedPassword(_userPassword);
            var id = doc.FileID == null ? null : doc.FileID.PermanentID;

            m_OwnerKey = CalculateOwnerKey(paddedOwnerPassword, paddedUserPassword);
            var generalEncryptionKey = CalculateGeneralEncryptionKey(id, paddedUserPassword);
            m_UserKey = CalculateUserKey(id, generalEncryptionKey);

            // The RC4 buffer holds n key bytes plus 5 per-object bytes. The AES buffer adds 4
            // fixed trailing bytes that are set once here, so a 16-byte key gives 16 + 5 + 4 = 25
            // bytes.
            _rc4Key = new byte[generalEncryptionKey.Length + 5];
            Array.Copy(generalEncryptionKey, _rc4Key, generalEncryptionKey.Length);
            m_AesKey = new byte[generalEncryptionKey.Length + 5 + 4];
            Array.Copy(generalEncryptionKey, m_AesKey, generalEncryptionKey.Length);
            m_AesKey[m_AesKey.Length - 4] = 0x73;
            m_AesKey[m_AesKey.Length - 3] = 0x41;
            m_AesKey[m_AesKey.Length - 2] = 0x6C;
            m_AesKey[m_AesKey.Length - 1] = 0x54;
        }

        /// <summary>
        /// Checks a password against the loaded O and U, records the resulting access type, and
        /// builds the key buffers. A failed check sets InvalidPassword before throwing
        /// PdfPasswordException, so the buffers are left unset.
        /// </summary>
        internal override void InitializeDecrypt(PdfDocument doc, PdfPassword password)
        {
            byte[] paddedPassword = GetPaddedPassword(password);
            var id = doc.FileID == null ? null : doc.FileID.PermanentID;
            // 3.5.2

            // If an empty password works as the user password: skip further calculations
            // as the generalEncryptionKey will be the same either way
            if (password == null)
            {
                // With no password, only the padding table is tried, and only as the user
                // password.
                if (IsUserPassword(id, paddedPassword))
                    m_AccessType = GrapeCity.Documents.Pdf.Security.AccessType.User;
                else
                {
                    m_AccessType = GrapeCity.Documents.Pdf.Security.AccessType.InvalidPassword;
                    throw new PdfPasswordException(); // No valid password found
                }
            }
            else
            {
                // Nonempty password given

                // Test against user password first
                if (IsUserPassword(id, paddedPassword))
                    m_AccessType = GrapeCity.Documents.Pdf.Security.AccessType.User;
                else
                {
                    // Not a user password, assume it's owner password and check
                    byte[] userPassword;
                    // A password that fails as a user password is tried as the owner password. On
                    // success, the recovered padded user password replaces it, so the general key
                    // below is the same one the user password would give.
                    if (IsOwnerPassword(id, paddedPassword, out userPassword))
                    {
                        paddedPassword = userPassword;
                        m_AccessType = GrapeCity.Documents.Pdf.Security.AccessType.Owner;
                    }
                    else
                    {
                        m_AccessType = GrapeCity.Documents.Pdf.Security.AccessType.InvalidPassword;
                        throw new PdfPasswordException(); // No valid password found
                    }
                }
            }
            // after we check user and owner passwords we create encryption key
            var generalEncryptionKey = CalculateGeneralEncryptionKey(id, paddedPassword);
            // Same buffer layout as in InitializeEncrypt.
            _rc4Key = new byte[generalEncryptionKey.Length + 5];
            Array.Copy(generalEncryptionKey, _rc4Key, generalEncryptionKey.Length);
            m_AesKey = new byte[generalEncryptionKey.Length + 5 + 4];
            Array.Copy(generalEncryptionKey, m_AesKey, generalEncryptionKey.Length);
            m_AesKey[m_AesKey.Length - 4] = 0x73;
            m_AesKey[m_AesKey.Length - 3] = 0x41;
            m_AesKey[m_AesKey.Length - 2] = 0x6C;
            m_AesKey[m_AesKey.Length - 1] = 0x54;
        }

        /// <summary>
        /// Hooks that choose the cipher for strings and streams, and the base returns RC4. An
        /// override that returns null makes that kind of data pass through unencrypted.
        /// </summary>
        internal virtual EncryptionAlgorithm? GetStringAlgorithm()
        {
            return EncryptionAlgorithm.RC4;
        }

        internal virtual EncryptionAlgorithm? GetStreamAlgorithm(EncryptionStreamType est)
        {
            return EncryptionAlgorithm.RC4;
        }

        /// <summary>
        /// Decrypts the string in place. AES output is shorter than its input, so the surplus
        /// trailing bytes are removed after the decrypted bytes are copied over the start.
        /// </summary>
        internal override void DecryptString(PdfString ps, int objID, int gen)
        {
            EncryptionAlgorithm? ea = GetStringAlgorithm();
            if (ea == null)
                return;

            var data = DecryptData(ps.ToArray(), ps.Count, ea.Value, objID, gen);
            for (int i = 0; i < data.Length; i++)
            {
                ps[i] = data[i];
            }
            if (data.Length < ps.Count)
            {
                ps.RemoveRange(data.Length, ps.Count - data.Length);
            }
        }

        /// <summary>
        /// Reads length bytes from src in one Read call and decrypts them when the stream type has
        /// an algorithm. The result is written to dst; otherwise the bytes are copied through
        /// unchanged.
        /// </summary>
        internal override void DecryptStream(Stream src, Stream dst, int length, EncryptionStreamType est, int objID, int gen)
        {
            var data = new byte[length];
            src.Read(data, 0, data.Length);

            var alg = GetStreamAlgorithm(est);
            if (alg != null)
                data = DecryptData(data, data.Length, alg.Value, objID, gen);

            dst.Write(data, 0, data.Length);
        }

        internal override byte[] EncryptString(byte[] data, int objID, int gen)
        {
            EncryptionAlgorithm? ea = GetStringAlgorithm();
            if (ea == null)
                return data;
            return EncryptData(data, data.Length, ea.Value, objID, gen);
        }

        internal override byte[] EncryptStream(byte[] data, int length, EncryptionStreamType est, int objID, int gen)
        {
            var alg = GetStreamAlgorithm(est);
            if (alg == null)
                return data;
            return EncryptData(data, data.Length, alg.Value, objID, gen);
        }

        /// <summary>
        /// Predicts the written size of an encrypted stream. For AES, 100 bytes gives 96 + 32 =
        /// 128, which is 16 IV bytes plus 112 padded bytes. 96 bytes also gives 128, because a full
        /// padding block is added. RC4 keeps the length.
        /// </summary>
        internal override int GetEncryptedStreamLength(int length, EncryptionStreamType est)
        {
            var alg = GetStreamAlgorithm(est);
            if (alg != null && alg.Value == EncryptionAlgorithm.AES)
                return (length & 0x7FFFFFF0) + 16 * 2;
            return length;
        }

        internal byte[] OwnerKey => m_OwnerKey;
        internal byte[] UserKey => m_UserKey;

        /// <summary>
        /// Releases the MD5 and AES instances and drops the RC4 one. After this the handler can no
        /// longer derive keys or process data.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_md5 != null)
            {
                _md5.Dispose();
                _md5 = null;
            }
            if (m_Aes != null)
            {
                m_Aes.Dispose();
                m_Aes = null;
            }
            _rc4 = null;
        }

        /// <summary>
        /// Copies passwords, permissions and the metadata flag from another standard handler. O, U,
        /// the revision and the derived keys are not copied; InitializeEncrypt recomputes O, U and
        /// the keys.
        /// </summary>
        public override void AssignFrom(SecurityHandlerBase source)
        {
            base.AssignFrom(source);
            var src = source as StandardSecurityHandler;
            if (src == null)
                return;
            _ownerPassword = src._ownerPassword;
            _userPassword = src._userPassword;
            m_Permissons = src.m_Permissons;
            m_EncryptMetadata = src.m_EncryptMetadata;
        }

        public AccessType? AccessType => m_AccessType;

        public int Revision => m_Revision;

        public string UserPassword
        {
            get { return _userPassword?.StringValue; }
            set
            {
                // Assigning an equal string returns early. Otherwise the value is wrapped by
                // PdfPassword.Create and passed through the virtual hook.
                if (_userPassword?.StringValue == value)
                    return;
                SetUserPassword(PdfPassword.Create(value));
            }
        }

        public byte[] UserPasswordBytes
        {
            get { return _userPassword?.BytesValue; }
            set
            {
                // Byte array == compares references, so a new array with the same bytes still
                // replaces the password.
                if (_userPassword?.BytesValue == value)
                    return;
                SetUserPassword(PdfPassword.Create(value));
            }
        }

        public string OwnerPassword
        {
            get { return _ownerPassword?.StringValue; }
            set
            {
                if (_ownerPassword?.StringValue == value)
                    return;
                SetOwnerPassword(PdfPassword.Create(value));
            }
        }

        public byte[] OwnerPasswordBytes
        {
            get { return _ownerPassword?.BytesValue; }
            set
            {
                if (_ownerPassword?.BytesValue == value)
                    return;
                SetOwnerPassword(PdfPassword.Create(value));
            }
        }

        #endregion SecurityHandler
    }
}
