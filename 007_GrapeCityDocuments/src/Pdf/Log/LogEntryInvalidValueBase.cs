/*
 * Abstract base of the invalid-value entries: every one is a Warning and keeps the offending value
 * for its subclass's message.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract class LogEntryInvalidValueBase : LogEntryBase
	{
		private object _value;

		public LogEntryInvalidValueBase(object value) : base(LogEntrySeverity.Warning)
		{
			_value = value;
		}

		public object Value { get { return _value; } }
	}
}
