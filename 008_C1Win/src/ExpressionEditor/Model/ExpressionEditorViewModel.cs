using System.Collections.Generic;
using System.Linq;
using C1.ExpressionEditor.Engine;

namespace C1.Win.ExpressionEditor.Model
{
	/// <summary>
	/// The state of an expression editor: its engine and lexer, the expression, its error and the
	/// item (row) its result is computed for.
	/// </summary>
	internal class ExpressionEditorViewModel
	{
		public ExpressionEditorViewModel()
		{
			var engine = new ExpressionEngine();
			Engine = engine;
			Lexer = engine;
			Expression = string.Empty;
		}

		public IEngine Engine { get; set; }

		public IExpressionLexer Lexer { get; set; }

		public string Expression { get; set; }

		/// <summary>Gets the engine when it is the built-in one, which keeps the data source.</summary>
		public ExpressionEngine DataEngine
		{
			get { return Engine as ExpressionEngine; }
		}

		/// <summary>Gets the engine's items, each under its alias where it has one.</summary>
		public IEnumerable<ExpressionItem> ExpressionItemsHonorAliases
		{
			get
			{
				return Engine.Items.Select(i => i.Alias == null ? i
					: new ExpressionItem(i.Alias, i.Syntax, i.Description, i.ItemType, i.Arguments)).ToList();
			}
		}

		/// <summary>Gets the item of the given name (or alias), or null.</summary>
		public ExpressionItem FindItem(string name)
		{
			return ExpressionItemsHonorAliases.FirstOrDefault(i => string.Equals(i.Name, name, System.StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Gets the error of the expression, or null.</summary>
		public ErrorInfo Error
		{
			get { return string.IsNullOrWhiteSpace(Expression) ? null : Engine.Check(Expression); }
		}

		/// <summary>Evaluates the expression for an item of the data.</summary>
		public object Evaluate(object itemContext)
		{
			return Engine.Evaluate(Expression, itemContext);
		}
	}
}
