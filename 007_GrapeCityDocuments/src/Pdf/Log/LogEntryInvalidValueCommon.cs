/*
 * Adds a free-text error description to an invalid-value warning; the array and dictionary
 * subclasses place it after the formatted value.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract class LogEntryInvalidValueCommon : LogEntryInvalidValueBase
	{
		private string _errorDesc;

		public LogEntryInvalidValueCommon(object value, string errorDesc) : base(value)
		{
			_errorDesc = errorDesc;
		}

		public string ErrorDesc { get { return _errorDesc; } }
	}
}
