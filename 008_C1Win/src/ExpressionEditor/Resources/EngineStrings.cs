namespace C1.ExpressionEditor.Resources
{
	/// <summary>
	/// The messages of the expression engine's errors; the format strings take the wrong text.
	/// </summary>
	internal static class EngineStrings
	{
		/// <summary>
		/// Messages without {0} are used as they are. Messages with {0} go through string.Format,
		/// and ArgumentCount also takes the count as {1}.
		/// </summary>
		public const string EmptyExpression = "The expression is empty.";
		public const string UnexpectedEnd = "The expression ends unexpectedly.";
		public const string Unexpected = "Unexpected '{0}'.";
		public const string UnknownField = "Unknown field '{0}'.";
		public const string UnknownFunction = "Unknown function '{0}'.";
		public const string MissingBracket = "']' is missing.";
		public const string MissingQuote = "The string is not closed.";
		public const string MissingParenthesis = "')' is missing.";
		public const string ArgumentCount = "'{0}' takes {1} argument(s).";
		public const string NoItem = "There is no current item to read the field '{0}' from.";
		public const string NoList = "The data source holds no rows for '{0}'.";
	}
}
