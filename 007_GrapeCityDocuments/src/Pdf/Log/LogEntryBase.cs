/*
 * Abstract root of all log entries: the constructor sets the severity once, and each subclass
 * supplies its own message text.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract class LogEntryBase
	{
		private LogEntrySeverity _severity;

		public LogEntryBase(LogEntrySeverity severity)
		{
			_severity = severity;
		}

		abstract public string Message { get; }
		
		public LogEntrySeverity Severity { get { return _severity; } }

	}
}
