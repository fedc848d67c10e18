using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace C1.Win.Document.Serialization
{
	/// <summary>
	/// A report XML document read from a stream.
	/// </summary>
	public class XDocumentWrapper
	{
		private readonly XDocument _doc;

		private XDocumentWrapper(XDocument doc)
		{
			_doc = doc;
		}

		public static XDocumentWrapper FromStream(Stream stream)
		{
			return new XDocumentWrapper(XDocument.Load(stream));
		}

		public XElementWrapper Root
		{
			get { return new XElementWrapper(_doc.Root); }
		}
	}

	/// <summary>
	/// An element of a report XML document.
	/// </summary>
	public class XElementWrapper
	{
		internal XElementWrapper(XElement element)
		{
			Element = element;
		}

		public XElement Element { get; private set; }

		/// <summary>Gets the first child element, or null.</summary>
		public XElementWrapper GetFirstChild()
		{
			XElement first = Element.Elements().FirstOrDefault();
			return first == null ? null : new XElementWrapper(first);
		}
	}
}
