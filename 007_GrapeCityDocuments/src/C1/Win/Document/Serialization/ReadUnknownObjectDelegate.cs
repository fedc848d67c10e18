using System;
using System.ComponentModel;

namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// Provides ability to read new or user-defined object with help of delegate.
	/// Delegate must read whole object from reader up to TypeEnd mark or return null.
	/// </summary>
	/// <param name="reader">C1ReaderBase instance.</param>
	/// <param name="typeName">TypeName readed.</param>
	/// <returns></returns>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public delegate object ReadUnknownObjectDelegate(C1ReaderBase reader, string typeName);
}
