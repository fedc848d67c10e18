/*
 * Warning for an invalid value at an array index. Its message fills the localized
 * Parser_InvalidArrayValue template with the index, the formatted value and the error description,
 * in that order.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryInvalidArrayValue : LogEntryInvalidValueCommon
	{
		private int _index;

		public LogEntryInvalidArrayValue(int index, object value, string errorDesc) 
            : base(value, errorDesc)
		{
			_index = index;
		}

		public int Index { get { return _index; } }

		public override string Message
		{
			get
			{
				return string.Format(Localization.Strings.Parser_InvalidArrayValue, 
                    _index, Util.PdfUtil.FormatValue(Value), ErrorDesc);
			}
		}
	}
}
