using System;
using System.IO;
using System.Text;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// A binary writer with nullable values, each stored after a flag byte that is true for null.
	/// </summary>
	internal class GcBinaryWriter : BinaryWriter
	{
		public GcBinaryWriter(Stream output, Encoding encoding, bool leaveOpen)
			: base(output, encoding, leaveOpen)
		{
		}

		public void WriteNullableString(string value)
		{
			Write(value == null);
			if (value != null)
				Write(value);
		}

		public void WriteNullableInt(int? value)
		{
			Write(!value.HasValue);
			if (value.HasValue)
				Write(value.Value);
		}

		public void WriteNullableEnum<T>(T? value) where T : struct, Enum
		{
			Write(!value.HasValue);
			if (value.HasValue)
				Write(Convert.ToInt32(value.Value));
		}
	}
}
