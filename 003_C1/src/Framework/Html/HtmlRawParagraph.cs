#nullable disable

namespace C1.Framework.Html
{
	/// <summary>
	/// Raw Paragraph for the Pre html tag including any spaces.
	/// </summary>
	internal class HtmlRawParagraph : HtmlParagraph
	{
		#region Overrides

		/// <summary>
		/// Treated as a paragraph, with the pre tag name given back.
		/// </summary>
		public override string Tag
		{
			get { return "pre"; }
		}

		#endregion
	}
}
