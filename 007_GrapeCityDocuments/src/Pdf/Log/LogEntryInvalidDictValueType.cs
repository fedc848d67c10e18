/*
 * Warning that a dictionary value has the wrong type. It adds the key to the value and the
 * expected type name, taking a Type as its full name. Its message fills a localized template with
 * the key, the formatted value and the expected type, in that order.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryInvalidDictValueType : LogEntryInvalidValueType
	{
		private string _key;

        public LogEntryInvalidDictValueType(string key, object value, string expectedType) : base(value, expectedType)
        {
            _key = key;
        }

        public LogEntryInvalidDictValueType(string key, object value, Type expectedType) : base(value, expectedType.FullName)
        {
            _key = key;
        }
        
        public string Key { get { return _key; } }

		public override string Message
		{
			get
			{
				return string.Format(Localization.Strings.Parser_InvalidDictValueType,
                    _key, Util.PdfUtil.FormatValue(Value), ExpectedType);
            }
        }
    }
}
