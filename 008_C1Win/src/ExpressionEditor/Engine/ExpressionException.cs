using System;

namespace C1.ExpressionEditor.Engine
{
	/// <summary>
	/// Thrown for an expression that can't be parsed; holds the error and where it stands.
	/// </summary>
	public class ExpressionException : Exception
	{
		/// <summary>Creates the exception of an error.</summary>
		public ExpressionException(ErrorInfo error)
			: base(error.Message)
		{
			Error = error;
		}

		/// <summary>Gets the error.</summary>
		public ErrorInfo Error { get; private set; }
	}
}
