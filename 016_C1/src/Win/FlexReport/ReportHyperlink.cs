using C1.Win.Document.Serialization;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// The hyperlink of a report object: its target, a URL or a bookmark.
	/// </summary>
	public class ReportHyperlink : IC1Serializable
	{
		public object Owner { get; set; }

		public string Hyperlink { get; set; }

		internal bool ShouldSerialize()
		{
			return !string.IsNullOrEmpty(Hyperlink);
		}

		internal void Reset()
		{
			Hyperlink = null;
		}

		/// <summary>Releases what rendering evaluated; nothing is kept here.</summary>
		internal void AfterRender()
		{
		}

		/// <summary>Clears a value evaluated during rendering; nothing is kept here.</summary>
		internal void ResetValue()
		{
		}

		internal void AssignFrom(ReportHyperlink source)
		{
			Hyperlink = source.Hyperlink;
		}

		void IC1Serializable.Serialize(C1WriterBase writer)
		{
			writer.WriteIfNotNullOrEmpty("Hyperlink", Hyperlink);
		}

		void IC1Serializable.Deserialize(C1ReaderBase reader)
		{
			while (reader.ReadProp())
				((IC1Serializable)this).ReadProp(reader);
		}

		void IC1Serializable.ReadProp(C1ReaderBase reader)
		{
			if (reader.PropName == "Hyperlink")
				Hyperlink = reader.ReadString();
		}
	}
}
