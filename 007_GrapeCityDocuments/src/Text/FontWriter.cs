using System;

namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// Writes a font file big-endian into a growing buffer. NextPosition is where the next write
	/// goes and may be moved back to patch data already written; StreamLength is the end of the data.
	/// </summary>
	internal class FontWriter
	{
		private byte[] _buf = new byte[1024];
		private int _pos;
		private int _length;

		public int NextPosition
		{
			get { return _pos; }
			set { _pos = value; }
		}

		public int StreamLength
		{
			get { return _length; }
			set
			{
				_length = value;
				if (_pos > _length)
					_pos = _length;
			}
		}

		/// <summary>
		/// Makes room for count more bytes at NextPosition.
		/// </summary>
		public void EnsureExtraSpace(int count)
		{
			int need = _pos + count;
			if (need > _buf.Length)
				Array.Resize(ref _buf, Math.Max(need, _buf.Length * 2));
		}

		private void Put(byte b)
		{
			EnsureExtraSpace(1);
			_buf[_pos++] = b;
			if (_pos > _length)
				_length = _pos;
		}

		public void WriteBYTE(byte v) => Put(v);

		public void WriteSBYTE(sbyte v) => Put((byte)v);

		public void WriteInt_BYTE(int v) => Put((byte)v);

		public void WriteUSHORT(ushort v)
		{
			Put((byte)(v >> 8));
			Put((byte)v);
		}

		public void WriteSHORT(short v) => WriteUSHORT((ushort)v);

		public void WriteInt_USHORT(int v) => WriteUSHORT((ushort)v);

		public void WriteInt_SHORT(int v) => WriteUSHORT((ushort)(short)v);

		public void WriteUINT24(int v)
		{
			Put((byte)(v >> 16));
			Put((byte)(v >> 8));
			Put((byte)v);
		}

		public void WriteULONG(uint v)
		{
			Put((byte)(v >> 24));
			Put((byte)(v >> 16));
			Put((byte)(v >> 8));
			Put((byte)v);
		}

		public void WriteLONG(int v) => WriteULONG((uint)v);

		/// <summary>
		/// Seconds since 1904-01-01 as a 64-bit number.
		/// </summary>
		public void WriteLONGDATETIME(DateTime v)
		{
			long seconds = (long)(v - new DateTime(1904, 1, 1)).TotalSeconds;
			WriteULONG((uint)(seconds >> 32));
			WriteULONG((uint)seconds);
		}

		public void WriteDATA(byte[] data)
		{
			EnsureExtraSpace(data.Length);
			foreach (var b in data)
				Put(b);
		}

		public void WriteDATA(ushort[] data)
		{
			foreach (var v in data)
				WriteUSHORT(v);
		}

		public void WriteDATA(short[] data)
		{
			foreach (var v in data)
				WriteSHORT(v);
		}

		public void PadToFourBytePosition()
		{
			while ((_pos & 3) != 0)
				Put(0);
		}

		/// <summary>
		/// The sum of the big-endian 32-bit words of the range, the last word padded with zeros.
		/// </summary>
		public uint CalcChecksum(int offset, int length)
		{
			uint sum = 0;
			for (int i = 0; i < length; i += 4)
			{
				uint w = 0;
				for (int k = 0; k < 4; k++)
				{
					int j = offset + i + k;
					w = (w << 8) | (j < offset + length && j < _length ? _buf[j] : (byte)0);
				}
				sum += w;
			}
			return sum;
		}

		/// <summary>
		/// Removes the bytes from <paramref name="start"/> up to <paramref name="end"/>, moving the
		/// rest down.
		/// </summary>
		public void Compact(int start, int end)
		{
			Buffer.BlockCopy(_buf, end, _buf, start, _length - end);
			_length -= end - start;
			if (_pos > _length)
				_pos = _length;
		}

		public byte[] ToArray()
		{
			var res = new byte[_length];
			Buffer.BlockCopy(_buf, 0, res, 0, _length);
			return res;
		}
	}
}
