/*
 * Exceptions for a dictionary that lacks a required key and for a dictionary or array value of an
 * unexpected type. Each builds a localized message from Strings and also exposes the key or index,
 * the value and the expected type name, so callers can act on the details.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Localization;

namespace GrapeCity.Documents.Pdf.Parser
{
	internal class PdfNoDictValueException : PdfException
	{
		private string _key;
		public PdfNoDictValueException(string key)
			: base(string.Format(Strings.Parser_NoDictValue, key))
		{
			_key = key;
		}

		public string Key
		{
			get
			{
				return _key;
			}
		}
	}

	internal class PdfInvalidDictValueTypeException : PdfException
	{
		private string _key;
		private object _value;
		private string _expectedType;

		/// <summary>
		/// The message shows the value through PdfUtil.FormatValue, while Value keeps the raw
		/// object.
		/// </summary>
		public PdfInvalidDictValueTypeException(string key, object value, string expectedType)
			: base(string.Format(Strings.Parser_InvalidDictValueType, key, PdfUtil.FormatValue(value), expectedType))
		{
			_key = key;
			_value = value;
			_expectedType = expectedType;
		}

		public string Key
		{
			get
			{
				return _key;
			}
		}

		public object Value
		{
			get
			{
				return _value;
			}
		}

		public string ExpectedType
		{
			get
			{
				return _expectedType;
			}
		}
	}

	internal class PdfInvalidArrayValueTypeException : PdfException
	{
		private int _index;
		private object _value;
		private string _expectedType;

		public PdfInvalidArrayValueTypeException(int index, object value, string expectedType)
			: base(string.Format(Strings.Parser_InvalidArrayValueType, index, PdfUtil.FormatValue(value), expectedType))
		{
			_index = index;
			_value = value;
			_expectedType = expectedType;
		}

		/// <summary>
		/// Uses the type's full name, so typeof(float) appears as "System.Single".
		/// </summary>
		public PdfInvalidArrayValueTypeException(int index, object value, Type expectedType)
			: this(index, value, expectedType.FullName)
		{
		}

		public int Index
		{
			get
			{
				return _index;
			}
		}

		public object Value
		{
			get
			{
				return _value;
			}
		}

		public string ExpectedType
		{
			get
			{
				return _expectedType;
			}
		}
	}
}
