using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace C1.Util
{
    /// <summary>
    /// One table of an installed font file, read into memory. The file of a <see cref="FontKey"/>
    /// is found in the system font folders, indexed once by each face's family name ('name' table,
    /// name 1) and its bold and italic bits ('head' macStyle). A style the family lacks falls back to
    /// its regular face, which is then simulated.
    /// </summary>
    internal class FontStream : MemoryStream
    {
        private static readonly object _facesLock = new object();
        /// <summary>
        /// Maps each face to its file path and the offset of its table directory, which is 0 unless
        /// the file is a collection.
        /// </summary>
        private static Dictionary<FontKey, KeyValuePair<string, long>> _faces;

        /// <summary>
        /// The buffer is not writable, so the table bytes cannot be changed through the stream.
        /// </summary>
        private FontStream(byte[] data)
            : base(data, false)
        {
        }

        /// <summary>
        /// The table of the font, or null when the font or the table is not there.
        /// </summary>
        public static Stream Create(FontSubSet fss, string tableName)
        {
            KeyValuePair<string, long> face;
            if (!FindFace(fss.FontKey, out face))
                return null;

            // The file is closed before returning, because the stream holds only a copy of the
            // table bytes.
            using (var file = File.OpenRead(face.Key))
            using (var br = new BigEndianBinaryReader(file))
            {
                int length;
                long offset = FindTable(br, face.Value, tableName, out length);
                if (offset < 0)
                    return null;
                file.Position = offset;
                return new FontStream(br.ReadBytes(length));
            }
        }

        private static bool FindFace(FontKey key, out KeyValuePair<string, long> face)
        {
            lock (_facesLock)
            {
                // Indexing scans every font folder, so it runs only once. The lock keeps two first
                // callers from both building the index.
                if (_faces == null)
                    _faces = IndexFaces();
            }
            // The dictionary is never changed after it is assigned, so lookups run outside the
            // lock. The regular key is the fallback for a bold or italic request.
            return _faces.TryGetValue(key, out face) || _faces.TryGetValue(new FontKey(key.Name, false, false), out face);
        }

        private static Dictionary<FontKey, KeyValuePair<string, long>> IndexFaces()
        {
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            var folders = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts",
                Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts")
            };
            var faces = new Dictionary<FontKey, KeyValuePair<string, long>>();
            foreach (var folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                    continue;
                var files = Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories);
                // The ordinal sort makes the scan order, and so the file that wins a duplicate
                // face, the same on every run.
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var path in files)
                {
                    // Lowercasing lets .TTF and similar spellings match.
                    var extension = Path.GetExtension(path).ToLowerInvariant();
                    if (extension != ".ttf" && extension != ".otf" && extension != ".ttc")
                        continue;
                    // A file that cannot be opened or is too short skips to the next file without
                    // ending the scan. EndOfStreamException is an IOException.
                    try
                    {
                        using (var file = File.OpenRead(path))
                        using (var br = new BigEndianBinaryReader(file))
                        {
                            // A collection ('ttcf') lists the offsets of its faces' table directories.
                            var directories = new long[] { 0 };
                            if (br.ReadUInt32() == 0x74746366)
                            {
                                br.ReadUInt32(); // version
                                // After the tag and version, a collection header has the face
                                // count, then one 32-bit directory offset per face.
                                directories = new long[br.ReadUInt32()];
                                for (int i = 0; i < directories.Length; i++)
                                    directories[i] = br.ReadUInt32();
                            }
                            foreach (var directory in directories)
                            {
                                FontKey key;
                                // The first file found keeps a face, and later duplicates are
                                // skipped.
                                if (ReadFaceKey(br, directory, out key) && !faces.ContainsKey(key))
                                    faces.Add(key, new KeyValuePair<string, long>(path, directory));
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }
            return faces;
        }

        private static bool ReadFaceKey(BinaryReader br, long directory, out FontKey key)
        {
            // The out parameter must be set before the early returns.
            key = new FontKey();
            int length;
            long head = FindTable(br, directory, "head", out length);
            long name = FindTable(br, directory, "name", out length);
            if (head < 0 || name < 0)
                return false;
            // macStyle is 44 bytes into 'head'. Bit 0 is bold and bit 1 is italic.
            br.BaseStream.Position = head + 44;
            int macStyle = br.ReadUInt16();

            // The 'name' table starts with format, record count and string storage offset; its
            // 12-byte records begin at offset 6.
            br.BaseStream.Position = name + 2;
            int count = br.ReadUInt16();
            long strings = name + br.ReadUInt16();
            string family = null;
            for (int i = 0; i < count; i++)
            {
                br.BaseStream.Position = name + 6 + i * 12;
                int platform = br.ReadUInt16();
                int encoding = br.ReadUInt16();
                int language = br.ReadUInt16();
                int nameId = br.ReadUInt16();
                int strLength = br.ReadUInt16();
                // The reader seeks to the string before the nameId test, but the bytes are read
                // only for a family name record.
                br.BaseStream.Position = strings + br.ReadUInt16();
                if (nameId != 1)
                    continue;
                // Windows names (platform 3, symbol or Unicode BMP) are UTF-16 big-endian and
                // override a Macintosh name. US English (0x409) ends the search; otherwise the
                // last Windows record wins.
                if (platform == 3 && (encoding == 0 || encoding == 1))
                {
                    family = Encoding.BigEndianUnicode.GetString(br.ReadBytes(strLength));
                    if (language == 0x409)
                        break;
                }
                else if (platform == 1 && family == null)
                    family = Encoding.ASCII.GetString(br.ReadBytes(strLength));
            }
            // A face without a family name is not indexed.
            if (family == null)
                return false;
            // Example: macStyle 3 gives a bold italic key.
            key = new FontKey(family, (macStyle & 1) != 0, (macStyle & 2) != 0);
            return true;
        }

        /// <summary>
        /// The offset of the table in the file, or -1.
        /// </summary>
        private static long FindTable(BinaryReader br, long directory, string tableName, out int length)
        {
            // tableName needs at least four characters. They are packed big-endian to match
            // directory tags, so 'head' becomes 0x68656164.
            uint tag = ((uint)tableName[0] << 24) | ((uint)tableName[1] << 16) | ((uint)tableName[2] << 8) | tableName[3];
            // The table count is at offset 4. The 16-byte table records, holding tag, checksum,
            // offset and length, start at offset 12.
            br.BaseStream.Position = directory + 4;
            int count = br.ReadUInt16();
            for (int i = 0; i < count; i++)
            {
                br.BaseStream.Position = directory + 12 + i * 16;
                if (br.ReadUInt32() == tag)
                {
                    br.ReadUInt32(); // checksum
                    long offset = br.ReadUInt32();
                    length = br.ReadInt32();
                    return offset;
                }
            }
            length = 0;
            return -1;
        }
    }
}
