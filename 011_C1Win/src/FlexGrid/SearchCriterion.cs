using System;
using System.Collections.Generic;
using System.Text;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The search that ApplySearch applies, parsed from its text: plain terms (a row matches when it
	/// holds any of them), "+term" (it must hold all of them), "-term" (it must hold none of them),
	/// "column=value" and "-column=value" (the value must, or must not, stand in that column). Quotes
	/// keep a phrase with spaces together.
	/// </summary>
	internal class SearchCriterion
	{
		internal SearchCriterion(string search, bool highlight, bool filter, bool searchOnlyVisibleColumns)
		{
			Highlight = highlight;
			Filter = filter;
			SearchOnlyVisibleColumns = searchOnlyVisibleColumns;
			All = new List<string>();
			Any = new List<string>();
			None = new List<string>();
			AllCol = new List<KeyValuePair<string, string>>();
			NoneCol = new List<KeyValuePair<string, string>>();
			foreach (string term in Split(search))
			{
				bool minus = term.StartsWith("-") && term.Length > 1;
				bool plus = term.StartsWith("+") && term.Length > 1;
				string t = minus || plus ? term.Substring(1) : term;
				int eq = t.IndexOf('=');
				if (eq > 0 && eq < t.Length - 1)
				{
					var kv = new KeyValuePair<string, string>(t.Substring(0, eq), t.Substring(eq + 1));
					(minus ? NoneCol : AllCol).Add(kv);
				}
				else if (minus)
					None.Add(t);
				else if (plus)
					All.Add(t);
				else
					Any.Add(t);
			}
		}

		internal bool Highlight { get; }
		internal bool Filter { get; }
		internal bool SearchOnlyVisibleColumns { get; }
		internal List<string> All { get; }
		internal List<string> Any { get; }
		internal List<string> None { get; }
		internal List<KeyValuePair<string, string>> AllCol { get; }
		internal List<KeyValuePair<string, string>> NoneCol { get; }

		/// <summary>
		/// Splits the text at spaces and tabs outside double quotes, dropping the quotes.
		/// </summary>
		private static IEnumerable<string> Split(string search)
		{
			var sb = new StringBuilder();
			bool quoted = false;
			foreach (char ch in search)
			{
				if (ch == '"')
					quoted = !quoted;
				else if (!quoted && (ch == ' ' || ch == '\t'))
				{
					if (sb.Length > 0) yield return sb.ToString();
					sb.Length = 0;
				}
				else
					sb.Append(ch);
			}
			if (sb.Length > 0) yield return sb.ToString();
		}
	}
}
