using C1.Win.Document.Util;
using System.ComponentModel;

namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// iserializable interface.
	/// </summary>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public interface IC1Serializable
	{
		/// <summary>
		/// Serializes object.
		/// </summary>
		/// <param name="writer">C1Writer instance</param>
		void Serialize(C1WriterBase writer);

		/// <summary>
		/// Deserializes object.
		/// </summary>
		/// <param name="reader">C1Reader instance.</param>
		void Deserialize(C1ReaderBase reader);

		/// <summary>
		/// Reads a property. If property is not found, it must be skipped.
		/// </summary>
		/// <param name="reader">C1Reader instance.</param>
		void ReadProp(C1ReaderBase reader);
	}
}
