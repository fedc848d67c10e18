/*
 * Warning about a PDF object reference that could not be resolved. It keeps the object ID, names
 * it in its own message, and puts the wrapped exception's message on the next line.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class LogEntryFailedToResolveReference : LogEntryException
	{
        private PdfObjID _objID;

		public LogEntryFailedToResolveReference(Exception exception, PdfObjID objID) 
            : base(LogEntrySeverity.Warning, exception)
        {
            _objID = objID;
        }

        public PdfObjID ObjID => _objID;

        public override string Message
        {
	        get { return $"Can not resolve reference to [{_objID}] PDF object.\r\n{Exception.Message}"; }
        }
    }
}
