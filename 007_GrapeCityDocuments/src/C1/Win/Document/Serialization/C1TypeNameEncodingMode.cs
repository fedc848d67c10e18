using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using C1.Win.Document;
using C1.Win.Document.Util;
using Color=System.Drawing.Color;
using Encoding=System.Text.Encoding;
	 
namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// None is 0 and the default, and each later mode writes more of the type's identity than the
	/// one before.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum C1TypeNameEncodingMode
	{
		/// <summary>
		/// No type resolver.
		/// </summary>
		None,

		/// <summary>
		/// Only TypeName written.
		/// </summary>
		FullName,

		/// <summary>
		/// TypeName, AssemblyName written.
		/// </summary>
		AssemblyName
	}
}
