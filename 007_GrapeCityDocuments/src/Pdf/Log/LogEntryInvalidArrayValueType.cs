/*
 * Warning that an array element has the wrong type. It records the element index on top of the
 * value and the expected type name, taking a Type as its full name. Its message fills a localized
 * template with the index, the formatted value and the expected type.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryInvalidArrayValueType : LogEntryInvalidValueType
	{
		private int _index;

        public LogEntryInvalidArrayValueType(int index, object value, string expectedType) : base(value, expectedType)
        {
            _index = index;
        }

        public LogEntryInvalidArrayValueType(int index, object value, Type expectedType) : base(value, expectedType.FullName)
        {
            _index = index;
        }

        public int Index { get { return _index; } }

		public override string Message
		{
			get
			{
				return string.Format(Localization.Strings.Parser_InvalidArrayValueType,
                    _index, Util.PdfUtil.FormatValue(Value), ExpectedType);
            }
        }
    }
}
