/*
 * Operation for reading one PDF object, identified by a description (or a Type's full name) and by
 * its object ID. Both appear in the Description used by the begin and end log entries.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class OperationParseObj : OperationBase
	{
		private PdfObjID _objID;
		private string _objectDesc;

		public OperationParseObj(string objectDesc, PdfObjID objID)
		{
			_objectDesc = objectDesc;
			_objID = objID;
		}
		
		public OperationParseObj(Type objectType, PdfObjID objID) : 
			this (objectType.FullName, objID)
		{
		}

		public string ObjectDesc { get { return _objectDesc;} }
		public PdfObjID ObjID { get { return _objID; } }

		override public string Description { get { return $"Read [{_objectDesc}] object, ID = {_objID}."; } }
	}
}
