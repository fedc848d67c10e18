using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.FlexGrid.Util
{
	/// <summary>
	/// Type helpers of the grid: numeric types, value conversion and comparison.
	/// </summary>
	internal static class Types
	{
		/// <summary>
		/// Gets whether a type is a number type.
		/// </summary>
		internal static bool IsNumeric(Type t)
		{
			t = Nullable.GetUnderlyingType(t) ?? t;
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.Byte: case TypeCode.SByte:
				case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32:
				case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets whether a text reads as a number in the current culture.
		/// </summary>
		internal static bool IsNumeric(string s)
		{
			double d;
			return !string.IsNullOrEmpty(s) && double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d);
		}

		/// <summary>
		/// Converts a value to a type. When it cannot be converted, throws <see cref="InvalidCastException"/>
		/// or (when <paramref name="throwOnError"/> is false) returns null.
		/// </summary>
		internal static object Coerce(object value, Type type, bool throwOnError)
		{
			if (value == null || type == null || value is DBNull || type.IsInstanceOfType(value))
				return value;
			type = Nullable.GetUnderlyingType(type) ?? type;
			try
			{
				if (type.IsEnum)
					return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
				if (value is string && type != typeof(string))
				{
					string s = ((string)value).Trim();
					if (type == typeof(bool))
					{
						double d;
						if (double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
							return d != 0;
					}
					TypeConverter tc = TypeDescriptor.GetConverter(type);
					if (tc != null && tc.CanConvertFrom(typeof(string)))
						return tc.ConvertFromString(null, CultureInfo.CurrentCulture, s);
				}
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
					return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
				TypeConverter conv = TypeDescriptor.GetConverter(type);
				if (conv != null && conv.CanConvertFrom(value.GetType()))
					return conv.ConvertFrom(value);
				if (type == typeof(string))
					return value.ToString();
			}
			catch (Exception x)
			{
				if (throwOnError)
					throw new InvalidCastException(x.Message, x);
				return null;
			}
			if (throwOnError)
				throw new InvalidCastException(string.Format("Cannot convert {0} to {1}.", value.GetType().Name, type.Name));
			return null;
		}

		/// <summary>
		/// Compares two values: empty values first, numbers as numbers, comparable values of one type by
		/// their own order, anything else by its text.
		/// </summary>
		internal static int Compare(object o1, object o2)
		{
			bool n1 = o1 == null || o1 is DBNull, n2 = o2 == null || o2 is DBNull;
			if (n1 || n2)
				return n1 == n2 ? 0 : n1 ? -1 : 1;
			if (o1.GetType() != o2.GetType() && IsNumeric(o1.GetType()) && IsNumeric(o2.GetType()))
				return Convert.ToDouble(o1, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(o2, CultureInfo.InvariantCulture));
			if (o1.GetType() == o2.GetType() && o1 is IComparable)
				return ((IComparable)o1).CompareTo(o2);
			if (o1 is IComparable && !(o1 is string))
			{
				object c = Coerce(o2, o1.GetType(), false);
				if (c != null)
					return ((IComparable)o1).CompareTo(c);
			}
			return string.Compare(o1.ToString(), o2.ToString(), StringComparison.CurrentCulture);
		}

		/// <summary>
		/// Gets the index of a text outside double quotes, or -1.
		/// </summary>
		internal static int IndexOfUnquoted(string str, string value)
		{
			bool quoted = false;
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] == '"')
					quoted = !quoted;
				else if (!quoted && string.CompareOrdinal(str, i, value, 0, value.Length) == 0)
					return i;
			}
			return -1;
		}
	}
}
