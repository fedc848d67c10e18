/*
 * Info-severity entries that bracket a logged operation; each holds the operation and prefixes its
 * description with "Begin. " or "End. ". Log writes the begin entry when something is first logged
 * inside the operation, and the end entry when the operation is popped.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract class LogEntryOperation : LogEntryBase
	{
		private OperationBase _operation;

		public LogEntryOperation(OperationBase operation) : base(LogEntrySeverity.Info)
		{
			_operation = operation;
		}

		public OperationBase Operation { get { return _operation; } }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryOperationBegin : LogEntryOperation
	{
        public LogEntryOperationBegin(OperationBase operation) : base (operation)
		{
		}

		override public string Message { get { return "Begin. " + Operation.Description; } }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryOperationEnd : LogEntryOperation
	{
        public LogEntryOperationEnd(OperationBase operation) : base(operation)
		{
		}

		override public string Message { get { return "End. " + Operation.Description; } }
	}
}
