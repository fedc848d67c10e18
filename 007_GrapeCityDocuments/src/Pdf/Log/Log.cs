/*
 * Keeps parser log entries alongside a stack of nested operations. The Begin methods push onto the
 * stack and EndOperation pops, so the calls must be paired. AddItem first writes begin entries for
 * any open operations not yet Logged, so an operation shows up only around something logged inside
 * it. Only such operations get an end entry.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class Log
	{
        private int _logMaxSize = 100;
        public readonly OperationStack OperationStack = new OperationStack();
        public readonly LogEntryList Items = new LogEntryList();

        public int LogMaxSize
        {
            get
            {
                return _logMaxSize;
            }
            set
            {
                _logMaxSize = value;
            }
        }

		private void AddItemInt(LogEntryBase le)
		{
			// A negative maximum means no cap. Once the cap is reached, only entries of Error
			// severity or higher still get in.
			if (_logMaxSize < 0 || Items.Count < _logMaxSize || le.Severity >= LogEntrySeverity.Error)
				Items.Add(le);
		}

		public void Clear()
		{
			OperationStack.Clear();
			Items.Clear();
		}

		public void BeginOperation(OperationBase op)
		{
			OperationStack.Push(op);
		}

		public void BeginParseValue(Type objectType, object value)
		{
			OperationStack.Push(new OperationParseValue(objectType, Util.PdfUtil.FormatValue(value)));
		}

		public void BeginParseObj(string objDesc, PdfObjID objID)
		{
			OperationStack.Push(new OperationParseObj(objDesc, objID));
		}

		public void BeginParseObj(Type objType, PdfObjID objID)
		{
			OperationStack.Push(new OperationParseObj(objType, objID));
		}
		
		public void EndOperation()
		{
			OperationBase op = OperationStack.Pop();
			if (op.Logged)
				AddItemInt(new LogEntryOperationEnd(op));
		}

		public void AddItem(LogEntryBase le)
		{
			// Finds the innermost operation already Logged, then writes begin entries for all the
			// unlogged ones above it, outermost first.
			int i = OperationStack.Count - 1;
			for (; i >= 0 && !OperationStack[i].Logged; --i) ;

			++i;
			for (; i < OperationStack.Count; ++i)
			{
				AddItemInt(new LogEntryOperationBegin(OperationStack[i]));
				OperationStack[i].Logged = true;
			}

			AddItemInt(le);
		}
	}
}
