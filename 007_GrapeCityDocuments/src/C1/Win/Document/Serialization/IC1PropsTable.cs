using C1.Win.Document.Util;
using System.ComponentModel;

namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// Provides properties enumerator for serializable objects which supports auto-generated serializable properties.
	/// Serialization properties.
	/// <br/>
	/// This temporary interface is defined to separate binary an flexible XML serialization. While old C1 classes use reflection for Binary serialization,
	/// it's simpler to implement IC1PropsTable for these classes to support XML. Because of type enumerating is XML is slow, moreover there is no actual need
	/// in it, this interface is used to avoid type enum in such classes.
	/// </summary>
	[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public interface IC1PropsTable
	{
		/// <summary>
		/// Serializes object.
		/// </summary>
		/// <param name="writer">C1WriterBase instance.</param>
		/// <param name="obj">IC1Serializable instance being serialized.</param>
		void Serialize(C1WriterBase writer, IC1Serializable obj);

		/// <summary>
		/// Deserializes object.
		/// </summary>
		/// <param name="reader">C1ReaderBase instance.</param>
		/// <param name="obj">IC1Serializable instance being deserialized.</param>
		void Deserialize(C1ReaderBase reader, IC1Serializable obj);
	}
}
