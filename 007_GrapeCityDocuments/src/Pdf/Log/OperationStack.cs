/*
 * Uses a list as a last-in-first-out stack: Push appends at the end, and Pop removes and returns
 * the last element, throwing when the stack is empty.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    class OperationStack : List<OperationBase>
    {
        public void Push(OperationBase op)
        {
            Add(op);
        }

        public OperationBase Pop()
        {
            OperationBase op = this[Count - 1];
            RemoveAt(Count - 1);
            return op;
        }
    }
}
