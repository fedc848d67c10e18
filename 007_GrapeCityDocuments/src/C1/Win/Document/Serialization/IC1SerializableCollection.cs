using System.ComponentModel;

namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// Provides functionality to serialize and deserialzie collections.
	/// </summary>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public interface IC1SerializableCollection
	{
		/// <summary>
		/// Adds item to collection.
		/// </summary>
		/// <param name="obj">Item to be added.</param>
		void Add(object obj);
	}
}
