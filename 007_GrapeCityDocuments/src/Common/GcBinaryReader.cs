using System;
using System.IO;
using System.Text;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// A binary reader with nullable values, each stored after a flag byte that is true for null.
	/// </summary>
	internal class GcBinaryReader : BinaryReader
	{
		public GcBinaryReader(Stream input, Encoding encoding, bool leaveOpen)
			: base(input, encoding, leaveOpen)
		{
		}

		public string ReadNullableString()
		{
			return ReadBoolean() ? null : ReadString();
		}

		public int? ReadNullableInt()
		{
			return ReadBoolean() ? (int?)null : ReadInt32();
		}

		public T? ReadNullableEnum<T>() where T : struct, Enum
		{
			return ReadBoolean() ? (T?)null : (T)Enum.ToObject(typeof(T), ReadInt32());
		}
	}
}
