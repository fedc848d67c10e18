/*
 * Reads integers and raw bytes from a wrapped stream, most in big-endian order and one in
 * little-endian order. Every fixed-size read first fills a shared scratch buffer through
 * CheckReadBytes and then assembles the value from it. Disposing closes the stream unless
 * leaveOpen was given.
 */
using System;
using System.IO;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// A general-purpose big endian binary reader. Follows the conventions set by <see cref="BinaryReader" />.
	/// </summary>
	internal class BigEndianBinaryReader : IDisposable
	{
		private Stream _baseStream;
		private bool _leaveOpen;
		/// <summary>
		/// Scratch buffer reused by every fixed-size read; only its first two or four bytes are
		/// ever filled.
		/// </summary>
		private byte[] _buffer = new byte[16];

		public BigEndianBinaryReader(Stream baseStream, bool leaveOpen)
		{
			_baseStream = baseStream;
			_leaveOpen = leaveOpen;
		}

		/// <summary>
		/// The finalizer passes false, so it only drops the stream reference and never disposes the
		/// stream.
		/// </summary>
		~BigEndianBinaryReader()
		{
			Dispose(false);
		}

		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!_leaveOpen)
				{
					if (_baseStream != null)
						_baseStream.Dispose();
				}
			}

			_baseStream = null;
		}

		/// <summary>
		/// Throws when a single Read call returns fewer bytes than requested, including at end of
		/// stream.
		/// </summary>
		private void CheckReadBytes(int byteCount)
		{
			if (_baseStream.Read(_buffer, 0, byteCount) != byteCount)
				throw new InvalidOperationException();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#region Little/BigEndian methods

		public int ReadInt32LE()
		{
			CheckReadBytes(sizeof(int));
			// Bytes 01 02 03 04 give 0x04030201: the first byte read is the least significant.
			return (_buffer[3] << 24) + (_buffer[2] << 16) + (_buffer[1] << 8) + _buffer[0];
		}

		public int ReadInt32()
		{
			CheckReadBytes(sizeof(int));
			// Bytes 01 02 03 04 give 0x01020304, which is 16909060: the first byte read is the
			// most significant.
			return (_buffer[0] << 24) + (_buffer[1] << 16) + (_buffer[2] << 8) + _buffer[3];
		}

		public uint ReadUInt32()
		{
			CheckReadBytes(sizeof(uint));
			return ((uint)_buffer[0] << 24) + ((uint)_buffer[1] << 16) + ((uint)_buffer[2] << 8) + ((uint)_buffer[3]);
		}

		public short ReadInt16()
		{
			CheckReadBytes(sizeof(short));
			// Bytes 0x12 0x34 give 0x1234.
			return (short)((_buffer[0] << 8) + _buffer[1]);
		}

		public ushort ReadUInt16()
		{
			CheckReadBytes(sizeof(ushort));
			return (ushort)((_buffer[0] << 8) + _buffer[1]);
		}

		public byte[] ReadBytes(int count)
		{
			// A fresh array per call, unlike the shared scratch buffer, so the caller may keep the
			// result.
			var buffer = new byte[count];
			if (_baseStream.Read(buffer, 0, count) != count)
				throw new InvalidOperationException();
			return buffer;
		}

		#endregion Little/BigEndian methods
	}
}
