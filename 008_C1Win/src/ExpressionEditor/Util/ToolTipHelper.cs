using System.Drawing;
using System.Net;
using System.Text;
using C1.ExpressionEditor.Engine;
using C1.Win.ExpressionEditor.UI;

namespace C1.Win.ExpressionEditor.Util
{
	/// <summary>
	/// Builds the HTML of the editor's tooltips: an error, and the description of an item with its
	/// name in the item's syntax colour.
	/// </summary>
	internal static class ToolTipHelper
	{
		public static string GetErrorToolTip(ErrorInfo error)
		{
			return "<b>Error</b>: " + WebUtility.HtmlEncode(error.Message);
		}

		public static string GetDescriptionToolTip(ExpressionItem item, SyntaxStyles styles)
		{
			return GetFuncDescriptionToolTip(item, styles, -1);
		}

		/// <summary>
		/// A function shows its parameters with the one at argNum in bold.
		/// </summary>
		public static string GetFuncDescriptionToolTip(ExpressionItem item, SyntaxStyles styles, int argNum)
		{
			var sb = new StringBuilder();
			sb.AppendFormat("<b style='color:{0}'>{1}</b>", ColorTranslator.ToHtml(GetStyle(item, styles).ForeColor), WebUtility.HtmlEncode(item.Name));
			if (item.IsFunction)
			{
				sb.Append('(');
				for (int i = 0; i < item.Arguments.Length; i++)
				{
					if (i > 0)
						sb.Append(", ");
					sb.Append(i == argNum ? "<b>" + item.Arguments[i] + "</b>" : item.Arguments[i]);
				}
				sb.Append(')');
			}
			sb.Append("<br/>").Append(WebUtility.HtmlEncode(item.Description));
			return sb.ToString();
		}

		private static SyntaxTextStyle GetStyle(ExpressionItem item, SyntaxStyles styles)
		{
			switch (item.ItemType)
			{
				case ItemType.Field: return styles.Field;
				case ItemType.Constant: return styles.Constant;
				case ItemType.Operator: return styles.Operator;
				default: return styles.Function;
			}
		}
	}
}
