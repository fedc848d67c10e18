namespace C1.Win.Input.Validation
{
	/// <summary>
	/// A mask character of its own: it stands for one of the <see cref="LookupChars"/>.
	/// </summary>
	public class CustomPlaceholder
	{
		/// <summary>Initializes a new instance of the <see cref="CustomPlaceholder"/> class.</summary>
		public CustomPlaceholder()
		{
		}

		/// <summary>Initializes a new instance of the <see cref="CustomPlaceholder"/> class.</summary>
		public CustomPlaceholder(char placeholder, string lookupChars)
		{
			Placeholder = placeholder;
			LookupChars = lookupChars;
		}

		/// <summary>Gets or sets the mask character.</summary>
		public char Placeholder { get; set; }

		/// <summary>Gets or sets the characters the placeholder accepts.</summary>
		public string LookupChars { get; set; }

		/// <summary>Gets or sets a value indicating whether the characters are compared ignoring case.</summary>
		public bool CaseSensitive { get; set; }

		internal bool Accepts(char c)
		{
			if (LookupChars == null)
				return false;
			if (LookupChars.IndexOf(c) >= 0)
				return true;
			return !CaseSensitive && (LookupChars.IndexOf(char.ToUpperInvariant(c)) >= 0 || LookupChars.IndexOf(char.ToLowerInvariant(c)) >= 0);
		}
	}
}
