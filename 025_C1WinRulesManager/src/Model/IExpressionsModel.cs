using System.Windows.Forms;
using C1.ExpressionEditor.Engine;

namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// The expression engine of a rules model and the editor dialog of its expressions.
	/// </summary>
	internal interface IExpressionsModel
	{
		/// <summary>Gets the engine that checks and evaluates expressions.</summary>
		IEngine Engine { get; }

		/// <summary>Gets the lexer that colours expressions in the editor.</summary>
		IExpressionLexer Lexer { get; }

		/// <summary>Gets or sets whether the dialog is laid out right to left.</summary>
		bool RightToLeft { get; set; }

		/// <summary>Rebuilds the engine.</summary>
		void Update();

		/// <summary>Edits an expression in the dialog; it is changed on OK only.</summary>
		DialogResult ShowDialog(ref string expression);

		/// <summary>Applies a theme to the dialog.</summary>
		void ThemeChanged(object theme);
	}
}
