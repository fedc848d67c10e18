using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Articles
{
	/// <summary>
	/// The document's article threads (the Threads array of the catalogue).
	/// </summary>
	internal class ArticleThreads
	{
		private readonly PdfDocument _doc;

		public ArticleThreads(PdfDocument doc)
		{
			_doc = doc;
		}

		public List<ArticleThread> Items { get; } = new List<ArticleThread>();

		public void Clear()
		{
			Items.Clear();
		}

		internal void Read(PdfDocument doc, IPdfArrayHolder pah)
		{
			// Items from an earlier Read are replaced.
			Items.Clear();
			for (int i = 0; i < pah.Value.Count; i++)
			{
				// Entries that are not dictionaries are skipped, so Items can be shorter than the
				// array.
				if (pah.TryGetDict(i, out var thread))
					Items.Add(ArticleThread.Read(doc, thread));
			}
		}
	}
}
