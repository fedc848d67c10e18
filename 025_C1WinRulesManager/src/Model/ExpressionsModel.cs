/*
 * Builds an expression engine from the owning rules model and shows one reusable expression editor
 * dialog wired to it, carrying over the right-to-left setting and the theme.
 */
using C1.ExpressionEditor.Engine;
using C1.Win.ExpressionEditor;
using C1.Win.RulesManager.Localization;
using C1.Win.RulesManager.Model.Engine;
using System.Windows.Forms;

namespace C1.Win.RulesManager.Model
{
	internal class ExpressionsModel : IExpressionsModel
	{
		private object _theme;
		private ExpressionEditorForm? _dialog;
		private bool _rtl;

		/// <summary>
		/// Calls Update so Engine and Lexer exist before any dialog is shown.
		/// </summary>
		public ExpressionsModel(IRulesModel owner)
		{
			Owner = owner;
			Update();
		}

		public IEngine? Engine { get; private set; }
		public IExpressionLexer? Lexer { get; private set; }

		public IRulesModel? Owner { get; private set; }

		public bool RightToLeft
		{
			get { return _rtl; }
			// Pushes the change to a dialog already created; otherwise it is applied when the
			// dialog is built.
			set
			{
				if (_rtl != value)
				{
					_rtl = value;
					if (_dialog != null)
					{
						_dialog.RightToLeft = _rtl ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
					}
				}
			}
		}

		public void Update()
		{
			var engine = new ExpressionsEngine(Owner);
			Engine = engine;

			Lexer = engine;
		}

		public DialogResult ShowDialog(ref string expression)
		{
			if(_dialog == null)
			{
				_dialog = new ExpressionEditorForm
				{
					Text = Strings.ExpressionEditorForm,
					ShowApplyButton = false,
					RightToLeft = _rtl ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No,
				};

				// The engine is attached only to editors among the dialog's direct controls, and
				// only once, when the dialog is first built.
				foreach (var c in _dialog.Controls)
				{
					var e = c as C1ExpressionEditor;
					if (e != null)
					{
						e.SetCustomEngine(Engine!, Lexer!);
					}
				}
			}
			_dialog.Expression = expression;
			_dialog.ThemeChanged(_theme);
			var r = _dialog.ShowDialog();
			// The caller's expression is replaced only on OK.
			if (r == DialogResult.OK)
			{
				expression = _dialog.Expression;
			}
			return r;
		}

		public void ThemeChanged(object theme)
		{
			_theme = theme;
		}
	}
}
