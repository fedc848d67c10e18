/*
 * Decompresses a zlib-wrapped block of known length out of a larger stream. The constructor reads
 * the two-byte zlib header directly from the source stream, checks the compression method and
 * skips a preset dictionary id when the flags mark one. It then limits the inner RangeStream to
 * the remaining bytes, so the DeflateStream base never reads past the block. The source stream
 * must be positioned at the header, and it advances as data is read.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace GrapeCity.Documents.Common
{
    internal class ZStreamReader : DeflateStream
    {
        public ZStreamReader(Stream stream, int length)
            :base(new RangeStream(stream, length), CompressionMode.Decompress)
        {
            int cmf = stream.ReadByte();
            int flg = stream.ReadByte();
            if (cmf == -1 || flg == -1)
                throw new Exception("Invalid ZLIB header");
            // The low four bits of the CMF byte must be 8, the deflate method.
            if ((cmf & 0xf) != 8)
                throw new Exception(string.Format("Bad compression method for ZLIB header: cmf={0}", cmf));
            // offs counts the header bytes already consumed; length includes them, so the range is
            // later reduced by offs.
            int offs = 2;
            // FLG bit 0x20 marks a 4-byte dictionary identifier after the header. It is skipped
            // with Seek, so in that case the source stream must support seeking.
            if ((flg & 0x20) != 0)
            {
                stream.Seek(4, SeekOrigin.Current);
                offs += 4;
            }
            ((RangeStream)this.BaseStream).SetLength(length - offs);
        }

        /// <summary>
        /// A read-only, forward-only view that hands out at most _length bytes, starting from the
        /// current position of the wrapped stream.
        /// </summary>
        class RangeStream : Stream
        {
            private Stream _baseStream;
            private int _length;
            private int _position;
            public RangeStream(Stream baseStream, int length)
            {
                _baseStream = baseStream;
                _length = length;
            }
            public void SetLength(int value)
            {
                _length = value;
            }

            public override void Flush()
            {
            }
            public override int Read(byte[] buffer, int offset, int count)
            {
                // Caps each read at the bytes left in the range. Once _position reaches _length
                // the request becomes 0 and the read returns 0, which the decompressor sees as the
                // end of data.
                count = Math.Min(count, _length - _position);
                count = _baseStream.Read(buffer, offset, count);
                _position += count;
                return count;
            }
            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }
            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }
            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }
            public override bool CanRead
            {
                get
                {
                    return true;
                }
            }
            public override bool CanSeek
            {
                get
                {
                    return false;
                }
            }
            public override bool CanWrite
            {
                get
                {
                    return false;
                }
            }
            public override long Length
            {
                get
                {
                    return _length;
                }
            }
            public override long Position
            {
                get
                {
                    return _position;
                }
                set
                {
                    // Setting Position to its current value is accepted; any other value goes to
                    // Seek, which throws NotSupportedException.
                    if (_position == value)
                        return;
                    this.Seek(value, SeekOrigin.Begin);
                }
            }
        }
    }
}
