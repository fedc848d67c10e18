/*
 * Log entry that wraps an exception and is Critical by default. Its message is the exception's
 * message. When the entry has its own message, that text comes first, followed by a CRLF, e.g.
 * "Read failed" with the exception text on the next line.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class LogEntryException : LogEntryBase
	{
		private Exception _exception;
		private string _message;

        public LogEntryException(LogEntrySeverity severity, Exception exception) : base(severity)
		{
			_exception = exception;
		}

        public LogEntryException(LogEntrySeverity severity, string message, Exception exception) : base(severity)
        {
            _exception = exception;
            _message = message;
        }

        public LogEntryException(Exception exception) 
            : this(LogEntrySeverity.Critical, exception)
        {
        }

		public Exception Exception { get { return _exception; } }
		
		override public string Message
		{
			get
			{
				if (string.IsNullOrEmpty(_message))
                    return _exception.Message;
				else
                    return _message + "\r\n" + _exception.Message;
			}
		}
	}
}
