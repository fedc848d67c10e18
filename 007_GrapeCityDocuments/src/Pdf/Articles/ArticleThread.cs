using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Articles
{
	/// <summary>
	/// An article thread: its title (from the I dictionary) and its beads, first (F) to last,
	/// following the N links until they come back to the first.
	/// </summary>
	internal class ArticleThread
	{
		public string Title { get; private set; }

		public List<ArticleBead> Beads { get; } = new List<ArticleBead>();

		internal static ArticleThread Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			var res = new ArticleThread();
			if (pdh.TryGetDict("I", out var info))
				res.Title = info.GetString("Title", (string)null);
			object next = pdh.Value.TryGetValue("F", out var first) ? first : null;
			var seen = new HashSet<PdfObjID>();
			while (next is PdfRef r && seen.Add(r.RefID) && r.TryGetReferencedDict(out var beadDict))
			{
				var bead = ArticleBead.Parser.Instance.Parse<ArticleBead>(doc.Parser, next);
				if (bead != null)
					res.Beads.Add(bead);
				next = beadDict.Value.TryGetValue("N", out var n) ? n : null;
			}
			return res;
		}
	}
}
