/*
 * Loads font data from a file, a stream or a byte array and parses it into Font objects. Files are
 * read through a read-only memory-mapped view, and arrays through a pinned pointer; streams are
 * first copied into an array. Each pointer goes to a SelectReader overload, which reads the
 * leading big-endian tag to choose single-font, WOFF or collection handling. Each source kind has
 * three entry methods: return the first font, return the font whose full name matches, or append
 * every font to a caller's list and return how many were added. After parsing, each resulting Font
 * gets the absolute file path or the backing array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using GrapeCity.Documents.Common;

// https://docs.microsoft.com/en-us/typography/opentype/spec/otff

namespace GrapeCity.Documents.Text
{
    internal static class FontParser
    {
        /// <summary>
        /// Maps the whole file read-only and parses it through a raw pointer. The result is null
        /// when SelectReader yields no font; glyphNames and initCodeMap are passed through
        /// unchanged to InitTableData.
        /// </summary>
        internal static Font FromFile(string fontPath, bool initCodeMap, string[] glyphNames)
        {
            Font font = null;
            // Making the path absolute means the FontPath stored on the font does not depend on
            // the current directory at a later time.
            fontPath = Path.GetFullPath(fontPath);

            using (var fs = new FileStream(fontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
            {
                using (var mappedFile = MemoryMappedEx.OpenFile(fs))
                {
                    // Offset 0 with size 0 maps a view over the entire file.
                    using (var accessor = mappedFile.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                    {
                        unsafe
                        {
                            byte* byteArray = null;
                            var handle = accessor.SafeMemoryMappedViewHandle;
                            try
                            {
                                // The pointer is valid only while the accessor and mapping are
                                // open, so all reading of the bytes has to finish inside
                                // SelectReader before these using blocks dispose them.
                                handle.AcquirePointer(ref byteArray);
                                // fs.Length is the byte bound that ReadTTCOffset checks collection
                                // offsets against.
                                font = SelectReader(byteArray, fs.Length, initCodeMap, glyphNames);
                            }
                            finally
                            {
                                // If AcquirePointer throws before setting the pointer, byteArray
                                // stays null and the release is skipped, so ReleasePointer is only
                                // called after a successful acquire.
                                if (byteArray != null)
                                {
                                    handle.ReleasePointer();
                                }
                            }
                        }
                    }
                }
            }
            if (font != null)
            {
                font.FontPath = fontPath;
            }
            return font;
        }

        /// <summary>
        /// Same mapping sequence as the overload above, but it returns only the font whose full
        /// name matches fullFontName, or null when none does.
        /// </summary>
        internal static Font FromFile(string fontPath, string fullFontName)
        {
            Font font = null;
            fontPath = Path.GetFullPath(fontPath);

            using (var fs = new FileStream(fontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
            {
                using (var mappedFile = MemoryMappedEx.OpenFile(fs))
                {
                    using (var accessor = mappedFile.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                    {
                        unsafe
                        {
                            byte* byteArray = null;
                            var handle = accessor.SafeMemoryMappedViewHandle;
                            try
                            {
                                handle.AcquirePointer(ref byteArray);
                                font = SelectReader(byteArray, fs.Length, fullFontName);
                            }
                            finally
                            {
                                if (byteArray != null)
                                {
                                    handle.ReleasePointer();
                                }
                            }
                        }
                    }
                }
            }
            if (font != null)
            {
                font.FontPath = fontPath;
            }
            return font;
        }

        /// <summary>
        /// Appends every font found in the file to fonts and returns how many were appended.
        /// </summary>
        internal static int FromFile(string fontPath, List<Font> fonts, bool initCodeMap)
        {
            // The starting count marks where new entries begin, so only fonts added by this call
            // get the path and are counted.
            var countInList = fonts.Count;
            fontPath = Path.GetFullPath(fontPath);

            using (var fs = new FileStream(fontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
            {
                using (var mappedFile = MemoryMappedEx.OpenFile(fs))
                {
                    using (var accessor = mappedFile.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read))
                    {
                        unsafe
                        {
                            byte* byteArray = null;
                            var handle = accessor.SafeMemoryMappedViewHandle;
                            try
                            {
                                handle.AcquirePointer(ref byteArray);
                                SelectReader(byteArray, fs.Length, fonts, initCodeMap);
                            }
                            finally
                            {
                                if (byteArray != null)
                                {
                                    handle.ReleasePointer();
                                }
                            }
                        }
                    }
                }
            }
            var countAfter = fonts.Count;
            // Fonts already in the list before the call keep their own FontPath.
            for (var i = countInList; i < countAfter; ++i)
            {
                fonts[i].FontPath = fontPath;
            }

            return countAfter - countInList;
        }

        /// <summary>
        /// A negative bytesToRead means read from the current position to the end of the stream.
        /// </summary>
        internal static Font FromStream(Stream stream, int bytesToRead, bool initCodeMap, string[] glyphNames)
        {
            byte[] data = null;
            if (bytesToRead < 0)
            {
                if (stream.CanSeek)
                {
                    // Convert.ToInt32 throws OverflowException if more than int.MaxValue bytes
                    // remain.
                    bytesToRead = Convert.ToInt32(stream.Length - stream.Position);
                }
                else
                {
                    // A non-seekable stream has no known length, so ArrayFromStream collects it
                    // chunk by chunk.
                    data = ArrayFromStream(stream);
                }
            }
            if (data == null)
            {
                data = new byte[bytesToRead];
                int total = 0, n;
                // Read may return fewer bytes than asked, so the loop repeats until the buffer is
                // full or Read returns 0. If the stream ends early, the tail of data stays zero
                // and the whole array is still parsed.
                while (total < bytesToRead && (n = stream.Read(data, total, bytesToRead - total)) > 0)
                {
                    total += n;
                }
            }

            return FromArray(data, initCodeMap, glyphNames);
        }

        /// <summary>
        /// Same reading rules as the overload above, then selects a font by full name.
        /// </summary>
        internal static Font FromStream(Stream stream, string fullFontName, int bytesToRead)
        {
            byte[] data = null;
            if (bytesToRead < 0)
            {
                if (stream.CanSeek)
                {
                    bytesToRead = Convert.ToInt32(stream.Length - stream.Position);
                }
                else
                {
                    data = ArrayFromStream(stream);
                }
            }
            if (data == null)
            {
                data = new byte[bytesToRead];
                int total = 0, n;
                while (total < bytesToRead && (n = stream.Read(data, total, bytesToRead - total)) > 0)
                {
                    total += n;
                }
            }

            return FromArray(data, fullFontName);
        }

        /// <summary>
        /// Same reading rules, then appends every font found to fonts and returns how many were
        /// added.
        /// </summary>
        internal static int FromStream(Stream stream, List<Font> fonts, int bytesToRead, bool initCodeMap)
        {
            byte[] data = null;
            if (bytesToRead < 0)
            {
                if (stream.CanSeek)
                {
                    bytesToRead = Convert.ToInt32(stream.Length - stream.Position);
                }
                else
                {
                    data = ArrayFromStream(stream);
                }
            }
            if (data == null)
            {
                data = new byte[bytesToRead];
                int total = 0, n;
                while (total < bytesToRead && (n = stream.Read(data, total, bytesToRead - total)) > 0)
                {
                    total += n;
                }
            }

            return FromArray(data, fonts, initCodeMap);
        }

        /// <summary>
        /// Reads a stream of unknown length into one array by filling 8096-byte chunks until a
        /// chunk comes back short.
        /// </summary>
        private static byte[] ArrayFromStream(Stream stream)
        {
            var bufs = new List<byte[]>(80);
            const int BufSize = 8096;
            int cntRead;
            do
            {
                var chunk = new byte[BufSize];
                cntRead = 0;
                int n;
                // Each chunk is filled completely unless the stream ends, so only the last stored
                // chunk can be partial.
                while (cntRead < BufSize && (n = stream.Read(chunk, cntRead, BufSize - cntRead)) > 0)
                {
                    cntRead += n;
                }
                if (cntRead > 0)
                {
                    bufs.Add(chunk);
                }
            } while (cntRead == BufSize);
            // A final read of zero bytes means the last stored chunk, if any, was full, so its
            // whole length is copied. Example: 16192 bytes gives two full chunks and a third empty
            // read, so cntRead becomes 8096.
            if (cntRead == 0)
            {
                cntRead = BufSize;
            }
            var countBufs = bufs.Count - 1;
            // Example: 10000 bytes gives chunks of 8096 and 1904, countBufs is 1, and the size is
            // 1*8096+1904=10000. An empty stream gives countBufs -1 and cntRead 8096, so the size
            // is -8096+8096=0.
            var fontData = new byte[countBufs * BufSize + cntRead];
            // countBufs is -1 only for an empty stream, which returns the zero-length array
            // without copying.
            if (countBufs >= 0)
            {
                for (var i = 0; i < countBufs; ++i)
                {
                    System.Array.Copy(bufs[i], 0, fontData, i * BufSize, BufSize);
                }
                System.Array.Copy(bufs[countBufs], 0, fontData, countBufs * BufSize, cntRead);
            }
            return fontData;
        }

        internal static Font FromArray(byte[] fontData, bool initCodeMap, string[] glyphNames)
        {
            Font font = null;
            unsafe
            {
                // fixed pins the array so the garbage collector cannot move it while SelectReader
                // reads through the pointer.
                fixed (byte* byteArray = fontData)
                {
                    font = SelectReader(byteArray, fontData.Length, initCodeMap, glyphNames);
                }
            }
            if (font != null)
            {
                // The font keeps a reference to the array it was parsed from.
                font.FontData = fontData;
            }
            return font;
        }

        internal static Font FromArray(byte[] fontData, string fullFontName)
        {
            Font font = null;
            unsafe
            {
                fixed (byte* byteArray = fontData)
                {
                    font = SelectReader(byteArray, fontData.Length, fullFontName);
                }
            }
            if (font != null)
            {
                font.FontData = fontData;
            }
            return font;
        }

        internal static int FromArray(byte[] fontData, List<Font> fonts, bool initCodeMap)
        {
            var countInList = fonts.Count;

            unsafe
            {
                fixed (byte* byteArray = fontData)
                {
                    SelectReader(byteArray, fontData.Length, fonts, initCodeMap);
                }
            }
            var countAfter = fonts.Count;
            for (var i = countInList; i < countAfter; ++i)
            {
                // All fonts from one collection share the same backing array.
                fonts[i].FontData = fontData;

            }

            return countAfter - countInList;
        }


        /// <summary>
        /// The first four bytes, read big-endian, pick the format: collection, plain TrueType or
        /// PostScript-outline sfnt, WOFF, or WOFF2.
        /// </summary>
        private static unsafe Font SelectReader(byte* p, long length, bool initCodeMap, string[] glyphNames)
        {
            var tag = BE.ReadULONG(p);
            switch (tag)
            {
                case Font.TagTtc:
                    return ParseTTC(p, length, initCodeMap);
                case Font.VersionTt:
                case Font.TagTrueType:
                    return ParseFont(p, 0, false, false, initCodeMap, glyphNames);
                case Font.TagOTTO:
                    return ParseFont(p, 0, true, false, initCodeMap, glyphNames);
                // For WOFF the flavor at byte 4 chooses TrueType or PostScript outlines; the woff
                // flag tells ParseFont how to read the tables.
                case Font.TagWoff:
                    tag = BE.ReadULONG(p + 4);
                    switch (tag)
                    {
                        case Font.VersionTt:
                        case Font.TagTrueType:
                            return ParseFont(p, 0, false, true, initCodeMap, glyphNames);
                        case Font.TagOTTO:
                            return ParseFont(p, 0, true, true, initCodeMap, glyphNames);
                        default:
                            // If the Err call returns, control falls through to the null result.
                            Err.UnrecognizedSfntVersion(tag);
                            break;
                    }
                    break;
                case Font.TagWoff2:
                    Err.Woff2Unsupported();
                    break;
                default:
                    Err.UnrecognizedSfntVersion(tag);
                    break;
            }
            return null;
        }

        /// <summary>
        /// Same tag dispatch, but each candidate font is kept only if its full name matches.
        /// </summary>
        private static unsafe Font SelectReader(byte* p, long length, string fullFontName)
        {
            var tag = BE.ReadULONG(p);
            switch (tag)
            {
                case Font.TagTtc:
                    return ParseTTC(p, length, fullFontName);
                case Font.VersionTt:
                case Font.TagTrueType:
                    return ParseFont(p, 0, fullFontName, false, false);
                case Font.TagOTTO:
                    return ParseFont(p, 0, fullFontName, true, false);
                case Font.TagWoff:
                    tag = BE.ReadULONG(p + 4);
                    switch (tag)
                    {
                        case Font.VersionTt:
                        case Font.TagTrueType:
                            return ParseFont(p, 0, fullFontName, false, true);
                        case Font.TagOTTO:
                            return ParseFont(p, 0, fullFontName, true, true);
                        default:
                            Err.UnrecognizedSfntVersion(tag);
                            break;
                    }
                    break;
                case Font.TagWoff2:
                    Err.Woff2Unsupported();
                    break;
                default:
                    Err.UnrecognizedSfntVersion(tag);
                    break;
            }
            return null;
        }

        /// <summary>
        /// Same tag dispatch, appending to fonts instead of returning. For a non-collection source
        /// this adds at most one entry.
        /// </summary>
        private static unsafe void SelectReader(byte* p, long length, List<Font> fonts, bool initCodeMap)
        {
            var tag = BE.ReadULONG(p);
            switch (tag)
            {
                case Font.TagTtc:
                    ParseTTC(p, length, fonts, initCodeMap);
                    break;
                case Font.VersionTt:
                case Font.TagTrueType:
                    // This ParseFont overload always creates a Font, so a recognized single font
                    // adds exactly one entry.
                    fonts.Add(ParseFont(p, 0, false, false, initCodeMap, null));
                    break;
                case Font.TagOTTO:
                    fonts.Add(ParseFont(p, 0, true, false, initCodeMap, null));
                    break;
                case Font.TagWoff:
                    tag = BE.ReadULONG(p + 4);
                    switch (tag)
                    {
                        case Font.VersionTt:
                        case Font.TagTrueType:
                            fonts.Add(ParseFont(p, 0, false, true, initCodeMap, null));
                            break;
                        case Font.TagOTTO:
                            fonts.Add(ParseFont(p, 0, true, true, initCodeMap, null));
                            break;
                        default:
                            Err.UnrecognizedSfntVersion(tag);
                            break;
                    }
                    break;
                case Font.TagWoff2:
                    Err.Woff2Unsupported();
                    break;
                default:
                    Err.UnrecognizedSfntVersion(tag);
                    break;
            }
        }

        /// <summary>
        /// Parses only the first member of a collection; a font count of zero gives null.
        /// </summary>
        private static unsafe Font ParseTTC(byte* p, long length, bool initCodeMap)
        {
            // The member count is read from byte 8, and the table of member offsets starts at byte
            // 12, with 4 bytes per entry.
            var fontCount = BE.ReadULONG(p + 8);
            if (fontCount > 0)
            {
                // read first font only, therefore ignore dsigTag and dsigLength.
                int offset = ReadTTCOffset(p, length, 12);
                var tag = BE.ReadULONG(p, offset);
                switch (tag)
                {
                    case Font.VersionTt:
                    case Font.TagTrueType:
                        return ParseFont(p, offset, false, false, initCodeMap, null);
                    case Font.TagOTTO:
                        return ParseFont(p, offset, true, false, initCodeMap, null);
                    default:
                        Err.UnrecognizedSfntVersion(tag);
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Tries the members in table order and returns the first one whose full name matches.
        /// </summary>
        private static unsafe Font ParseTTC(byte* p, long length, string fullFontName)
        {
            Font font = null;
            var fontCount = BE.ReadULONG(p + 8);
            int offsetOfTable = 12;
            for (uint i = 0; i < fontCount; ++i)
            {
                int offset = ReadTTCOffset(p, length, offsetOfTable);
                var tag = BE.ReadULONG(p, offset);
                switch (tag)
                {
                    case Font.VersionTt:
                    case Font.TagTrueType:
                        font = ParseFont(p, offset, fullFontName, false, false);
                        break;
                    case Font.TagOTTO:
                        font = ParseFont(p, offset, fullFontName, true, false);
                        break;
                    default:
                        Err.UnrecognizedSfntVersion(tag);
                        // An unrecognized member tag ends the search with null, and later members
                        // are not examined.
                        return null;
                }
                // ParseFont returns null for a name that does not match, so the scan moves on to
                // the next offset entry.
                if (font != null)
                {
                    break;
                }
                offsetOfTable += 4;
            }
            return font;
        }

        /// <summary>
        /// Appends every member of the collection in table order.
        /// </summary>
        private static unsafe void ParseTTC(byte* p, long length, List<Font> fonts, bool initCodeMap)
        {
            var fontCount = BE.ReadULONG(p + 8);
            int offsetOfTable = 12;
            for (uint i = 0; i < fontCount; ++i)
            {
                int offset = ReadTTCOffset(p, length, offsetOfTable);
                var tag = BE.ReadULONG(p, offset);
                switch (tag)
                {
                    case Font.VersionTt:
                    case Font.TagTrueType:
                        fonts.Add(ParseFont(p, offset, false, false, initCodeMap, null));
                        break;
                    case Font.TagOTTO:
                        fonts.Add(ParseFont(p, offset, true, false, initCodeMap, null));
                        break;
                    default:
                        Err.UnrecognizedSfntVersion(tag);
                        // Fonts appended before the unrecognized member stay in the list, and the
                        // caller's before/after count includes them.
                        return;
                }
                offsetOfTable += 4;
            }
            return;
        }

        // Reads the offset of a collection's font from the table at offsetOfTable, refusing a table
        // or a font header that lies past the length bytes of data.
        private static unsafe int ReadTTCOffset(byte* p, long length, int offsetOfTable)
        {
            // The 4L operand makes the check use long arithmetic, so a large offsetOfTable cannot
            // wrap the int sum.
            if (offsetOfTable + 4L > length)
                Err.CorruptedDataInInputStream();
            uint offset = BE.ReadULONG(p, offsetOfTable);
            // offset is a uint, and adding 12L promotes the sum to long, so values near the uint
            // maximum do not wrap. Example: 4294967290 + 12 = 4294967302, which exceeds any length
            // here. At least 12 bytes must follow the member's start.
            if (offset + 12L > length)
                Err.CorruptedDataInInputStream();
            return (int)offset;
        }

        private static unsafe Font ParseFont(byte* p, int offset, bool postScript, bool woff, bool initCodeMap, string[] glyphNames)
        {
            // The third argument is offset > 0, so every font read from byte 0 of its data gets
            // false.
            var font = new Font(postScript, woff, offset > 0);
            // Table references are set up from the font's start before InitTableData or
            // ReadFullFontName reads through them.
            font.InitTableRefs(p, offset);
            font.InitTableData(p, initCodeMap, glyphNames);
            return font;
        }

        private static unsafe Font ParseFont(byte* p, int offset, string fullFontName, bool postScript, bool woff)
        {
            var font = new Font(postScript, woff, offset > 0);
            font.InitTableRefs(p, offset);
            // Only the table references are initialized before the name is read, so members that
            // do not match skip full table loading.
            var name = font.ReadFullFontName(p);
            // The comparison is ordinal and ignores case. A matching font gets InitTableData with
            // no code map and no glyph names.
            if (string.Compare(name, fullFontName, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                font.InitTableData(p, false, null);
                return font;
            }
            return null;
        }
    }
}
