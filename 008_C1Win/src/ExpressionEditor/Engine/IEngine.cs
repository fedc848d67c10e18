using System.Collections.Generic;

namespace C1.ExpressionEditor.Engine
{
	/// <summary>
	/// Checks and evaluates expressions, and lists the items they can use.
	/// </summary>
	public interface IEngine
	{
		/// <summary>Gets the fields, constants, operators and functions an expression can use.</summary>
		IEnumerable<ExpressionItem> Items { get; }

		/// <summary>Gets the first error of an expression, or null when it is valid.</summary>
		ErrorInfo Check(string expression);

		/// <summary>Evaluates an expression for one item of the data (a row); throws on an error.</summary>
		object Evaluate(string expression, object itemContext);
	}
}
