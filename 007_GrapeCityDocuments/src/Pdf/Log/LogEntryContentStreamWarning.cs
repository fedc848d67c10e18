/*
 * Warning-severity entries whose message is a string fixed at construction. The subclasses differ
 * only in how they compose that string: a formatted value with the full name of the type it could
 * not be converted to, an object description followed by a given message, or an object description
 * followed by "Not implemented."
 */
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Util;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryContentStreamWarning : LogEntryBase
	{
		string _message;

		public LogEntryContentStreamWarning(string message) : base(LogEntrySeverity.Warning)
		{
			_message = message;
		}

		override public string Message { get { return _message; } }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryContentInvalidArgument : LogEntryContentStreamWarning
	{
        public LogEntryContentInvalidArgument(object value, System.Type expectedType) :
            base($"Invalid argument. { PdfUtil.FormatValue(value) } can not be converted to { expectedType.FullName }.")
        {
        }

        public LogEntryContentInvalidArgument(string message) : base(message)
        {
        }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryInvalidObjectContent : LogEntryContentStreamWarning
	{
		public LogEntryInvalidObjectContent(object value, string message) :
			base($"{PdfUtil.GetObjectDescription(value)}. {message}")
		{
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryObjectNotImplemented : LogEntryContentStreamWarning
	{
		public LogEntryObjectNotImplemented(object value) :
			base($"{PdfUtil.GetObjectDescription(value)}. Not implemented.")
		{
		}
	}
}
