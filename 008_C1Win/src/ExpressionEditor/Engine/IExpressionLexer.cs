using System.Collections.Generic;

namespace C1.ExpressionEditor.Engine
{
	/// <summary>
	/// Splits an expression into the words the editor colours.
	/// </summary>
	public interface IExpressionLexer
	{
		/// <summary>Gets the tokens of an expression in order; unterminated text ends as one token.</summary>
		IList<Token> Tokenize(string expression);
	}
}
