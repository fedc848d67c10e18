namespace C1.Win.RulesManager
{
	/// <summary>
	/// A range of whole items, written "first:last"; both ends are in it.
	/// </summary>
	public class ItemRange : IItemRange
	{
		/// <summary>Creates a range of the first item.</summary>
		public ItemRange()
		{
		}

		/// <summary>Creates an item range from its text; text that is no range gives both ends -1.</summary>
		public ItemRange(string text)
		{
			int first, last;
			ParseItems(text, out first, out last);
			FirstItem = first;
			LastItem = last;
		}

		/// <summary>Gets or sets the first item.</summary>
		public int FirstItem { get; set; }

		/// <summary>Gets or sets the last item.</summary>
		public int LastItem { get; set; }

		/// <inheritdoc/>
		public virtual bool Contains(int item, string field)
		{
			return item >= FirstItem && item <= LastItem;
		}

		internal static void ParseItems(string text, out int first, out int last)
		{
			var sp = text.Split(':');
			if (sp.Length != 2 || !int.TryParse(sp[0], out first) || !int.TryParse(sp[1], out last) || first > last)
				first = last = -1;
		}

		/// <summary>Returns the text of the range.</summary>
		public override string ToString()
		{
			return FirstItem + ":" + LastItem;
		}

		/// <summary>Returns a copy of the range.</summary>
		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}
}
