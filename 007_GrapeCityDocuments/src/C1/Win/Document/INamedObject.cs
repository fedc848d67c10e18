using System.ComponentModel;

namespace C1.Win.Document
{
	/// <summary>
	/// Allows using objects in some common situations like Dictionary, LinkTarget and Find.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface INamedObject
	{
		/// <summary>
		/// Name of this object.
		/// </summary>
		string Name
		{ get; set; }
	}
}
