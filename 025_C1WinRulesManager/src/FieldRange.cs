using System.Linq;

namespace C1.Win.RulesManager
{
	/// <summary>
	/// A range of whole fields, written "[A],[B]" (the brackets may be left out).
	/// </summary>
	public class FieldRange : IItemRange
	{
		/// <summary>Creates an empty field range.</summary>
		public FieldRange()
		{
			Fields = new string[0];
		}

		/// <summary>Creates a field range from its text; a name that is empty is kept as null.</summary>
		public FieldRange(string text)
		{
			Fields = ParseFields(text);
		}

		/// <summary>Gets or sets the names of the fields.</summary>
		public string[] Fields { get; set; }

		/// <inheritdoc/>
		public virtual bool Contains(int item, string field)
		{
			return Fields != null && Fields.Contains(field);
		}

		internal static string[] ParseFields(string text)
		{
			return text.Split(',').Select(s =>
			{
				s = s.Trim();
				if (s.StartsWith("[") && s.EndsWith("]"))
					s = s.Substring(1, s.Length - 2);
				return s.Length == 0 || s.IndexOfAny(new[] { '[', ']' }) >= 0 ? null : s;
			}).ToArray();
		}

		internal static string FieldsToString(string[] fields)
		{
			return string.Join(",", (fields ?? new string[0]).Select(f => "[" + f + "]"));
		}

		/// <summary>Returns the text of the range.</summary>
		public override string ToString()
		{
			return FieldsToString(Fields);
		}

		/// <summary>Returns a copy of the range.</summary>
		public object Clone()
		{
			return new FieldRange { Fields = (string[])Fields?.Clone() };
		}
	}
}
