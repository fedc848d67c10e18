using System.Xml;
using C1.Win.Document.Serialization;

namespace C1.Win.FlexReport.Serialization
{
	/// <summary>
	/// Writes report objects as report XML (a root element holding the object's element) and reads
	/// them back.
	/// </summary>
	public class C1ReportSerializer
	{
		public C1ReportSerializer()
		{
			EmbedSubReports = true;
			EmbedImages = true;
		}

		/// <summary>Gets or sets whether subreports are written into the XML (reports here hold none).</summary>
		public bool EmbedSubReports { get; set; }

		/// <summary>Gets or sets whether images are written into the XML (fields here hold none).</summary>
		public bool EmbedImages { get; set; }

		public void Serialize(XmlWriter writer, IC1Serializable obj, string rootName)
		{
			writer.WriteStartElement(rootName);
			new C1WriterBase(writer).WriteObject(obj.GetType().Name, obj);
			writer.WriteEndElement();
			writer.Flush();
		}

		/// <summary>Reads <paramref name="obj"/> from its element.</summary>
		public void Deserialize(XElementWrapper node, IC1Serializable obj)
		{
			obj.Deserialize(new C1ReaderBase(node.Element));
		}
	}
}
