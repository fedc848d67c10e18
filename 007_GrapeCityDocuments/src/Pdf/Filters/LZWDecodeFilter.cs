/*
 * Decodes LZW data whose codes are 9 to 12 bits wide and are read most significant bit first. Each
 * code outputs a table string and normally adds a new entry, the previous string plus one byte;
 * the code width grows as the table fills, code 256 resets the table, and code 257 or the end of
 * input stops decoding. All decoding state lives in instance fields of the single shared Instance
 * and is reset at the start of each DecodeStream call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Filters
{
    internal class LZWDecodeFilter : DecodeFilterBase
    {
        #region fields

        // see "7.4.4.2 Details of LZW Encoding":

        // encoding table; values are stored as bytes
        // 0-255: values
        // 256: clear
        // 257: eof
        // 258+: strings
        private byte[][] _table;

        // next available entry in the table
        private int _tableIndex;

        // codes are $bitsToRead bits long
        private int _bitsToRead;

        public static LZWDecodeFilter Instance = new LZWDecodeFilter();

        /// <summary>
        /// Source stream for the current call.
        /// </summary>
        Stream _stream;

        /// <summary>
        /// Number of source bytes the current call may consume.
        /// </summary>
        int _length;

        /// <summary>
        /// Source bytes consumed so far, compared with _length by DecodeStream's loop.
        /// </summary>
        int _bytesRead;

        /// <summary>
        /// Bit buffer; new bytes are shifted in at the low end, and older bits beyond the current
        /// code are dropped by the mask in ReadBits.
        /// </summary>
        int _curBits;

        /// <summary>
        /// Number of unconsumed bits at the low end of _curBits.
        /// </summary>
        int _curBitsCount;

        // Variable binary numeric code act as a replacement for fixed length code. These are continuous 9, 10, 11 and 12 bit codes.
        private static readonly int[] s_AndTable = new int[] { 511, 1023, 2047, 4095 };

        #endregion

        #region methods

        /// <summary>
        /// Adds one byte, and a second one when that still gives fewer bits than the code width,
        /// then takes the top _bitsToRead unconsumed bits. For a 9-bit code with an empty buffer,
        /// two bytes give 16 bits; the code is bits &gt;&gt; 7 masked with 511, and 7 bits stay for
        /// the next call.
        /// </summary>
        private int ReadBits()
        {
            int b = _stream.ReadByte();
            _bytesRead++;

            if (b < 0)
            {
                // End of input is reported as code 257, which the caller treats as end of data.
                return 257;
            }

            _curBits = (_curBits << 8) | b;
            _curBitsCount += 8;

            if (_curBitsCount < _bitsToRead)
            {
                if (_bytesRead >= _length)
                {
                    return 257;
                }

                b = _stream.ReadByte();
                if (b < 0)
                {
                    return 257;
                }
                _curBits = (_curBits << 8) | b;
                _curBitsCount += 8;
            }

            // The mask is chosen by width, so 9 bits selects index 0 (511) and 12 bits selects
            // index 3 (4095).
            int code = _curBits >> (_curBitsCount - _bitsToRead) & s_AndTable[_bitsToRead - 9];
            _curBitsCount -= _bitsToRead;

            return code;
        }

        private void InitTable()
        {
            // 4096 slots cover every 12-bit code; entries 256 and 257 stay null, and new strings
            // start at 258.
            _table = new byte[4096][];
            for (int i = 0; i < 256; ++i)
            {
                _table[i] = new byte[1];
                _table[i][0] = (byte)i;
            }

            _bitsToRead = 9;
            _tableIndex = 258;
        }

        /// <summary>
        /// Always returns a new array and never changes its input, so strings already in the table
        /// stay unchanged.
        /// </summary>
        private byte[] AddByte(byte[] bytes, byte b)
        {
            byte[] data;
            if (bytes == null)
            {
                data = new byte[1];
                data[0] = b;
            }
            else
            {
                data = new byte[bytes.Length + 1];
                bytes.CopyTo(data, 0);
                data[bytes.Length] = b;
            }

            return data;
        }

        private void AddStringToTable(byte[] str)
        {
            // the table is full: keep using 12-bit codes until the next clear code
            if (_tableIndex >= _table.Length)
            {
                return;
            }

            _table[_tableIndex++] = str;

            // The width grows one entry before a power of two: adding entry 510 makes _tableIndex
            // 511, so the next code is read with 10 bits.
            if (_tableIndex == 511)
                _bitsToRead = 10;
            else if (_tableIndex == 1023)
                _bitsToRead = 11;
            else if (_tableIndex == 2047)
                _bitsToRead = 12;
        }

        /// <summary>
        /// pdh is ignored, so no predictor is applied here.
        /// </summary>
        protected override void DecodeStream(Stream src, Stream dst, int length, IPdfDictHolder pdh)
        {
            dst.SetLength(0);

            _stream = src;
            _length = length;
            _bytesRead = 0;
            _curBits = 0;
            _curBitsCount = 0;

            int prevIndex = 0, code;
            byte[] data;

            InitTable();

            while (_bytesRead < _length)
            {
                code = ReadBits();
                if (code == 257)
                {
                    break;
                }
                if (code == 256)
                {
                    // After a reset, the first code is written without adding an entry, because
                    // there is no previous string to extend.
                    InitTable();
                    code = ReadBits();
                    // A null entry means the code after a clear is not a single-byte value, so
                    // decoding stops there.
                    if (code == 257 || _table[code] == null)
                    {
                        break;
                    }
                    dst.Write(_table[code], 0, _table[code].Length);
                    prevIndex = code;
                }
                else
                {
                    if (code < _tableIndex)
                    {
                        data = _table[code];
                        dst.Write(data, 0, data.Length);

                        // The new entry is the previous string plus the first byte of the current
                        // one.
                        AddStringToTable(AddByte(_table[prevIndex], data[0]));
                        prevIndex = code;
                    }
                    else
                    {
                        // A code beyond the next free index cannot be resolved, so decoding stops.
                        if (code > _tableIndex)
                        {
                            break;
                        }

                        // The code equals the next free index and is not yet defined, so its
                        // string is the previous string plus that string's first byte; a previous
                        // string "AB" gives "ABA".
                        data = _table[prevIndex];
                        if (data != null)
                        {
                            data = AddByte(data, data[0]);
                            dst.Write(data, 0, data.Length);
                            AddStringToTable(data);
                        }

                        prevIndex = code;
                    }
                }
            }
        }
        #endregion
    }
}
