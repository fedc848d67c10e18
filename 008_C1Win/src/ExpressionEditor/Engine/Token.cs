namespace C1.ExpressionEditor.Engine
{
	/// <summary>The kinds of the words of an expression, one for each syntax colour.</summary>
	public enum TokenKind
	{
		/// <summary>A field in brackets.</summary>
		Field,
		/// <summary>A function name.</summary>
		Function,
		/// <summary>An operator or parenthesis.</summary>
		Operator,
		/// <summary>A constant (true, false, null).</summary>
		Constant,
		/// <summary>A number.</summary>
		Integer,
		/// <summary>A string in quotes.</summary>
		String,
		/// <summary>Text that is none of the above.</summary>
		Unknown
	}

	/// <summary>
	/// One word of an expression: its kind and where it stands.
	/// </summary>
	public class Token
	{
		/// <summary>Creates a token.</summary>
		public Token(TokenKind kind, int start, string text)
		{
			Kind = kind;
			Start = start;
			Text = text;
		}

		/// <summary>Gets the kind of the token.</summary>
		public TokenKind Kind { get; private set; }

		/// <summary>Gets the index of its first character.</summary>
		public int Start { get; private set; }

		/// <summary>Gets its text.</summary>
		public string Text { get; private set; }

		/// <summary>Gets its length.</summary>
		public int Length
		{
			get { return Text.Length; }
		}
	}
}
