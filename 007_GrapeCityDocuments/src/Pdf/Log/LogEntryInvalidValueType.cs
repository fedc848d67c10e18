/*
 * Warning that a value does not have the expected type. The type is kept as a name string, with a
 * Type reduced to its full name, and the message fills a localized template with the formatted
 * value and that name.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryInvalidValueType : LogEntryInvalidValueBase
	{
		private string _expectedType;

		public LogEntryInvalidValueType(object value, string expectedType) : base(value)
		{
			_expectedType = expectedType;
		}

		public LogEntryInvalidValueType(object value, Type expectedType) : base(value)
		{
			_expectedType = expectedType.FullName;
		}

		public string ExpectedType { get { return _expectedType; } }

		public override string Message
		{
			get
			{
				return string.Format(Localization.Strings.Parser_InvalidValue,
                    Util.PdfUtil.FormatValue(Value), ExpectedType);
			}
		}
	}
}
