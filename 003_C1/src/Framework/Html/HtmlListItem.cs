/*
 * Places an li element. Inside a list it nests normally. Elsewhere it reuses a list that is the
 * parent's last child, or appends a new ul, so stray items are gathered into a list.
 */
#nullable disable

namespace C1.Framework.Html
{
	/// <summary>
	/// Corresponds to li tag, and its parent must be a list tag(ul/ol/dl) tag.
    /// </summary>
	internal class HtmlListItem : HtmlDiv
	{
		#region Overrides

		public override bool CanNestDiv(string nestedDivTag)
		{
			// An li cannot hold table rows or cells, nor another li directly.
			if (nestedDivTag == "tr" ||
				nestedDivTag == "td" ||
				nestedDivTag == "th")
				return false;

			return nestedDivTag != this.Tag;
		}

		#endregion

		#region Overrides Li

		public override string Tag
		{
			get { return "li"; }
		}

		public override HtmlDiv Nesting(HtmlDiv parent)
		{
			if (parent is HtmlList)
			{
				return base.Nesting(parent);
			}

			HtmlDiv list = null;

			int i = parent.Children.Count - 1;
			if (i >= 0)
			{
				list = parent.Children[i] as HtmlList;
			}

			if (null == list)
			{
				list = CreateDiv("ul", this.GeneratePdfTags);
				parent.Children.Add(list);
			}

			return list;
		}

		#endregion
	}
}
