/*
 * Log entry whose message is fixed at construction, either given directly or built once with
 * string.Format from a format string and arguments.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntry : LogEntryBase
	{
		private string _message;

		public LogEntry(LogEntrySeverity severity, string message) : base(severity)
		{
			_message = message;
		}

		public LogEntry(LogEntrySeverity severity, string format, params object[] args) : this(severity, string.Format(format, args))
		{
		}

		override public string Message { get { return _message; } }
	}
}
