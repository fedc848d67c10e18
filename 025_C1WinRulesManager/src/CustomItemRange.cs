namespace C1.Win.RulesManager
{
	/// <summary>
	/// The fields of a range of items, written "[A],[B]:first:last".
	/// </summary>
	public class CustomItemRange : ItemRange
	{
		/// <summary>Creates an empty range.</summary>
		public CustomItemRange()
		{
			Fields = new string[0];
		}

		/// <summary>Creates a range from its text; text without fields gives no fields.</summary>
		public CustomItemRange(string text)
			: base(text.Substring(FieldsEnd(text) + 1))
		{
			int i = FieldsEnd(text);
			Fields = i > 0 ? FieldRange.ParseFields(text.Substring(0, i)) : new string[0];
		}

		/// <summary>Gets the index of the ':' between the fields and the items; -1 when there is none.</summary>
		private static int FieldsEnd(string text)
		{
			int last = text.LastIndexOf(':');
			return last > 0 ? text.LastIndexOf(':', last - 1) : -1;
		}

		/// <summary>Gets or sets the names of the fields.</summary>
		public string[] Fields { get; set; }

		/// <inheritdoc/>
		public override bool Contains(int item, string field)
		{
			return base.Contains(item, field) && Fields != null && System.Array.IndexOf(Fields, field) >= 0;
		}

		/// <summary>Returns the text of the range.</summary>
		public override string ToString()
		{
			return FieldRange.FieldsToString(Fields) + ":" + base.ToString();
		}

		/// <summary>Returns a copy of the range.</summary>
		public override object Clone()
		{
			var c = (CustomItemRange)base.Clone();
			c.Fields = (string[])Fields?.Clone();
			return c;
		}
	}
}
