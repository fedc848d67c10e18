/*
 * Warning for an invalid value under a dictionary key. Its message fills the localized
 * Parser_InvalidDictValue template with the key, the formatted value and the error description, in
 * that order.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryInvalidDictValue : LogEntryInvalidValueCommon
	{
		private string _key;

		public LogEntryInvalidDictValue(string key, object value, string errorDesc) 
            : base(value, errorDesc)
        {
            _key = key;
        }

        public string Key { get { return _key; } }

		public override string Message
		{
			get
			{
				return string.Format(Localization.Strings.Parser_InvalidDictValue,
                    _key, Util.PdfUtil.FormatValue(Value), ErrorDesc);
            }
        }
    }
}
