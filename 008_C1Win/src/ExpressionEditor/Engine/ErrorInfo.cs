namespace C1.ExpressionEditor.Engine
{
	/// <summary>
	/// An error found in an expression: its message and the range of text it concerns.
	/// </summary>
	public class ErrorInfo
	{
		/// <summary>Creates an error over the range starting at position.</summary>
		public ErrorInfo(string message, int position, int length)
		{
			Message = message;
			Position = position;
			Length = length;
		}

		/// <summary>Gets the message.</summary>
		public string Message { get; private set; }

		/// <summary>Gets the index of the first character of the wrong text.</summary>
		public int Position { get; private set; }

		/// <summary>Gets the length of the wrong text (at least one character is underlined).</summary>
		public int Length { get; private set; }
	}
}
