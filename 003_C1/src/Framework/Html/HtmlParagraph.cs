/*
 * A p block that accepts nested blocks only when it stands for a center or pre tag; any other
 * paragraph refuses them.
 */
#nullable disable

namespace C1.Framework.Html
{
	// corresponds to p tag
	internal class HtmlParagraph : HtmlDiv
	{
		public override bool CanNestDiv(string nestedDivTag)
		{
			if (this.OriginalTag == "center" ||
				this.OriginalTag == "pre")
			{
				return true;
			}

			return false;
		}

		#region Overrides

		public override string Tag
		{
			get { return "p"; }
		}

		#endregion
	}
}
