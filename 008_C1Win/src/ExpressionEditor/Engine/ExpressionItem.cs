namespace C1.ExpressionEditor.Engine
{
	/// <summary>
	/// An item an expression can use: its name, the text inserted for it, its description and kind.
	/// </summary>
	public class ExpressionItem
	{
		/// <summary>Creates an item; a function's arguments name its parameters, in order.</summary>
		public ExpressionItem(string name, string syntax, string description, ItemType itemType, params string[] arguments)
		{
			Name = name;
			Syntax = syntax;
			Description = description;
			ItemType = itemType;
			Arguments = arguments;
		}

		/// <summary>Gets the name of the item (for a field, its name without brackets).</summary>
		public string Name { get; private set; }

		/// <summary>Gets or sets the name shown for the item in place of <see cref="Name"/>, or null.</summary>
		public string Alias { get; set; }

		/// <summary>Gets the text the item inserts into an expression.</summary>
		public string Syntax { get; private set; }

		/// <summary>Gets the description of the item.</summary>
		public string Description { get; private set; }

		/// <summary>Gets the kind of the item.</summary>
		public ItemType ItemType { get; private set; }

		/// <summary>Gets the names of a function's parameters; empty for other items.</summary>
		public string[] Arguments { get; private set; }

		/// <summary>Gets whether the item is a function.</summary>
		public bool IsFunction
		{
			get { return ItemType > ItemType.Operator; }
		}
	}
}
