using System.Xml.Linq;

namespace C1.Win.Map
{
	/// <summary>
	/// Called by <see cref="KmlWriter"/> for each vector item with the element written for it (null when
	/// none was); the element returned is written instead, and null writes nothing.
	/// </summary>
	public delegate XElement SaveElementCallback(VectorItem vector, XElement element);
}
