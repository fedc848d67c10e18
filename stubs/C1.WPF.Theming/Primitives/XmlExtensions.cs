// Stand-in for C1.WPF.Theming's XML helpers: a stream read as an XDocument and back.
using System.IO;
using System.Xml.Linq;

namespace C1.WPF.Theming.Primitives
{
	public static class XmlExtensions
	{
		public static XDocument Load(this Stream stream)
		{
			return XDocument.Load(stream);
		}

		public static MemoryStream ToMemoryStream(this XDocument doc)
		{
			var stream = new MemoryStream();
			doc.Save(stream);
			stream.Position = 0;
			return stream;
		}
	}
}
