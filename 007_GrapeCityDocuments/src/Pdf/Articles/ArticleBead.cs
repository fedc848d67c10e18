using System.Drawing;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Articles
{
	/// <summary>
	/// A bead of an article thread: a rectangle on a page (the R entry of a bead dictionary).
	/// </summary>
	internal class ArticleBead : PdfIndirectSerializableObject
	{
		private RectangleF _rect;

		/// <summary>
		/// The bead's rectangle, in the page's top-down coordinates once UpdateCoords has run.
		/// </summary>
		public RectangleF Rect => _rect;

		internal Page PageInt { get; set; }

		/// <summary>
		/// Flips the rectangle from PDF's bottom-up coordinates against the page's media box; runs
		/// once, after the bead is given its page.
		/// </summary>
		internal void UpdateCoords()
		{
			if (PageInt == null)
				return;
			var mediaBox = PageInt.MediaBox;
			_rect = new RectangleF(_rect.X, mediaBox.Bottom - _rect.Y - _rect.Height, _rect.Width, _rect.Height);
		}

		internal class Parser : PdfObjParser<ArticleBead, IPdfDictHolder>
		{
			public static readonly Parser Instance = new Parser();

			protected override bool TryParse(PdfParser parser, IPdfDictHolder value, out ArticleBead obj)
			{
				obj = new ArticleBead { _rect = value.GetRect("R", RectangleF.Empty) };
				return true;
			}
		}
	}
}
