/*
 * Operation for reading an object of a given type from a value. Its Description names the type by
 * its short Name, unlike OperationParseObj, and quotes the value text the caller supplied.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal class OperationParseValue : OperationBase
	{
		private string _valueDesc;
		private Type _objectType;

		public OperationParseValue(Type objectType, string valueDesc)
		{
			_objectType = objectType;
			_valueDesc = valueDesc;
		}

		public Type ObjectType { get { return _objectType; } }
		public string ValueDesc { get { return _valueDesc; } }

		override public string Description { get { return "Read [" + _objectType.Name + "] object, from " + _valueDesc + "."; } }
	}
}
