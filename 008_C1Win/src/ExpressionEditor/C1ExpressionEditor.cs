using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using C1.ExpressionEditor.Engine;
using C1.Util.Licensing;
using C1.Win.ExpressionEditor.Localization;
using C1.Win.ExpressionEditor.Model;
using C1.Win.ExpressionEditor.UI;
using C1.Win.Themes.Shared;

namespace C1.Win.ExpressionEditor
{
	/// <summary>
	/// An editor of expressions over the fields of a data source: it colours fields, operators and
	/// functions, underlines a wrong expression with its error in a tooltip, offers completion on
	/// typing, "[" and Ctrl+Space, and shows the result of the expression for the current row.
	/// </summary>
	[Designer(typeof(Design.C1ExpressionEditorDesigner))]
	[ToolboxItem(true)]
	public class C1ExpressionEditor : UserControl
	{
		#region ** fields

		// all set in Initialize: the constructor runs it behind the licence check
		private ExpressionEditorViewModel _model;
		private EditorThemeProvider _themeProvider;
		private ColoredRichTextBox _textBox;
		private Label _errorBar;
		private IntelliAutoCompletion _completion;
		private bool _syntaxHighlighting;
		private bool _underlineErrors;
		private bool _updating;
		private CurrencyManager _manager;

		#endregion

		#region ** initialization

		/// <summary>
		/// Creates an editor.
		/// </summary>
		public C1ExpressionEditor()
		{
			ProviderInfo.Validate(typeof(C1ExpressionEditor), this);
			Initialize();
		}

		internal void Initialize()
		{
			_syntaxHighlighting = true;
			_underlineErrors = true;
			_model = new ExpressionEditorViewModel();
			_themeProvider = new EditorThemeProvider();
			_textBox = new ColoredRichTextBox { Dock = DockStyle.Fill, ThemeProvider = _themeProvider, DetectUrls = false, AcceptsTab = false };
			_errorBar = new Label { Dock = DockStyle.Bottom, AutoEllipsis = true };
			Controls.Add(_textBox);
			Controls.Add(_errorBar);
			_completion = new IntelliAutoCompletion(_textBox, _model, _themeProvider);
			_textBox.TextChanged += (s, e) => UpdateView();
			_textBox.WordMouseEnter += TextBox_WordMouseEnter;
			_textBox.WordMouseLeave += (s, e) => { _textBox.ToolTipError.Hide(); _textBox.ToolTipDescription.Hide(); };
			_themeProvider.ThemeChanged += (s, e) => ApplyTheme();
			Size = new Size(300, 120);
			ApplyTheme();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _completion != null)
			{
				SetManager(null);
				_completion.Dispose();
				_completion = null;
				_themeProvider.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region ** public

		/// <summary>
		/// Gets or sets the expression.
		/// </summary>
		[DefaultValue("")]
		public string Expression
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets the data source whose fields the expression uses.
		/// </summary>
		[AttributeProvider(typeof(IListSource))]
		[DefaultValue(null)]
		public object DataSource
		{
			get { return _model.DataEngine?.DataSource; }
			set { SetDataSource(value, DataMember); }
		}

		/// <summary>
		/// Gets or sets the list of the data source whose fields the expression uses.
		/// </summary>
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		public string DataMember
		{
			get { return _model.DataEngine?.DataMember ?? string.Empty; }
			set { SetDataSource(DataSource, value); }
		}

		/// <summary>
		/// Gets or sets whether a wrong expression is underlined.
		/// </summary>
		[DefaultValue(true)]
		public bool UnderlineErrors
		{
			get { return _underlineErrors; }
			set
			{
				_underlineErrors = value;
				UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets whether fields, operators and functions are coloured.
		/// </summary>
		[DefaultValue(true)]
		public bool SyntaxHighlighting
		{
			get { return _syntaxHighlighting; }
			set
			{
				_syntaxHighlighting = value;
				UpdateView();
			}
		}

		/// <summary>
		/// Gets whether the expression is valid.
		/// </summary>
		[Browsable(false)]
		public bool IsValid
		{
			get { return _model.Error == null; }
		}

		/// <summary>
		/// Gets the error of the expression, or null.
		/// </summary>
		[Browsable(false)]
		public ErrorInfo Error
		{
			get { return _model.Error; }
		}

		/// <summary>
		/// Gets the theme the editor paints with.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExpressionEditorTheme Theme
		{
			get { return _themeProvider.CurrentTheme; }
		}

		/// <summary>
		/// Evaluates the expression for the current row.
		/// </summary>
		public object Evaluate()
		{
			return _model.Evaluate(CurrentItem);
		}

		/// <summary>
		/// Has the expression checked and evaluated by another engine, and coloured by its lexer
		/// (the engine's own when lexer is null).
		/// </summary>
		public void SetCustomEngine(IEngine engine, IExpressionLexer lexer)
		{
			_model.Engine = engine;
			_model.Lexer = lexer ?? engine as IExpressionLexer;
			UpdateView();
			ItemsChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Applies a theme (such as a C1Theme) to the editor's styles; null restores the defaults.
		/// </summary>
		public void ThemeChanged(object theme)
		{
			if (theme == null)
				Theme.Reset();
			else
				StyleThemeLoader.Apply(new C1ThemeProxy(theme), Theme);
			ApplyTheme();
		}

		/// <summary>
		/// Shows the about box.
		/// </summary>
		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(this);
		}

		#endregion

		#region ** internal

		/// <summary>
		/// Occurs when the fields or the engine change, and with them the items an expression can use.
		/// </summary>
		internal event EventHandler ItemsChanged;

		internal ColoredRichTextBox TextBox
		{
			get { return _textBox; }
		}

		internal Label ErrorBar
		{
			get { return _errorBar; }
		}

		internal IntelliAutoCompletion Completion
		{
			get { return _completion; }
		}

		internal ExpressionEditorViewModel Model
		{
			get { return _model; }
		}

		/// <summary>
		/// Replaces the selection with text and puts the caret after it.
		/// </summary>
		internal void Insert(string text)
		{
			int start = _textBox.SelectionStart;
			_textBox.Text = _textBox.Text.Remove(start, _textBox.SelectionLength).Insert(start, text);
			_textBox.SelectionStart = start + text.Length;
			_textBox.Focus();
		}

		#endregion

		#region ** implementation

		private object CurrentItem
		{
			get
			{
				if (DataSource == null || BindingContext == null)
					return null;
				SetManager((CurrencyManager)BindingContext[DataSource, DataMember]);
				return _manager.Position < 0 ? null : _manager.Current;
			}
		}

		private void SetManager(CurrencyManager manager)
		{
			if (_manager == manager)
				return;
			if (_manager != null)
				_manager.CurrentChanged -= Manager_CurrentChanged;
			_manager = manager;
			if (_manager != null)
				_manager.CurrentChanged += Manager_CurrentChanged;
		}

		private void Manager_CurrentChanged(object sender, EventArgs e)
		{
			UpdateResult();
		}

		internal void SetDataSource(object dataSource, string dataMember)
		{
			var engine = _model.DataEngine;
			if (engine == null)
				throw new InvalidOperationException(Localization.Strings.Errors.CantSetDataSource);
			try
			{
				engine.SetDataSource(dataSource, dataMember);
			}
			catch (ArgumentException ex)
			{
				throw new ArgumentException(Localization.Strings.Errors.DataMemberNotExist, "DataMember", ex);
			}
			SetManager(null);
			UpdateView();
			ItemsChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Colours the words, underlines the error and shows the result; the selection stays.
		/// </summary>
		private void UpdateView()
		{
			if (_updating)
				return;
			_updating = true;
			int start = _textBox.SelectionStart, length = _textBox.SelectionLength;
			_textBox.EnableSelection = false;
			try
			{
				_model.Expression = _textBox.Text;
				_textBox.SelectAll();
				_textBox.SelectionFont = _textBox.Font;
				_textBox.ApplyTextStyle(null, 0, _textBox.TextLength);
				if (_syntaxHighlighting && _model.Lexer != null)
				{
					foreach (var token in _model.Lexer.Tokenize(_model.Expression))
						_textBox.ApplyTextStyle(GetStyle(token.Kind), token.Start, token.Length);
				}
				var error = _model.Error;
				if (_underlineErrors && error != null && _textBox.TextLength > 0)
				{
					int pos = Math.Min(error.Position, _textBox.TextLength - 1);
					_textBox.SelectionStart = pos;
					_textBox.SelectionLength = Math.Max(1, Math.Min(error.Length, _textBox.TextLength - pos));
					_textBox.SelectionFont = new Font(_textBox.Font, FontStyle.Underline);
				}
			}
			finally
			{
				_textBox.SelectionStart = start;
				_textBox.SelectionLength = length;
				_textBox.EnableSelection = true;
				_textBox.Invalidate();
				_updating = false;
			}
			UpdateResult();
		}

		private SyntaxTextStyle GetStyle(TokenKind kind)
		{
			var styles = Theme.SyntaxStyles;
			switch (kind)
			{
				case TokenKind.Field: return styles.Field;
				case TokenKind.Function: return styles.Function;
				case TokenKind.Operator: return styles.Operator;
				case TokenKind.Constant: return styles.Constant;
				case TokenKind.Integer: return styles.Integer;
				case TokenKind.String: return styles.String;
				default: return null;
			}
		}

		/// <summary>
		/// Shows the error of the expression, or its result for the current row.
		/// </summary>
		private void UpdateResult()
		{
			if (_model == null)
				return;
			var error = _model.Error;
			if (error != null)
				_errorBar.Text = error.Message;
			else if (string.IsNullOrWhiteSpace(_model.Expression))
				_errorBar.Text = string.Empty;
			else
			{
				try
				{
					_errorBar.Text = "= " + Convert.ToString(Evaluate() ?? "null", CultureInfo.CurrentCulture);
				}
				catch (Exception ex)
				{
					_errorBar.Text = ex.Message;
				}
			}
		}

		private void ApplyTheme()
		{
			var bar = Theme.ErrorBar;
			_errorBar.BackColor = bar.BackColor;
			_errorBar.ForeColor = bar.ForeColor;
			_errorBar.Font = bar.Font;
			_errorBar.Padding = new Padding(bar.Padding.Left, bar.Padding.Top, bar.Padding.Right, bar.Padding.Bottom);
			_errorBar.Height = bar.Font.Height + bar.Padding.Top + bar.Padding.Bottom + 6;
			_completion.UpdatePopupStyle();
			_completion.UpdatePopupItemStyle();
			_completion.UpdateTooltipStyle();
			UpdateView();
		}

		private void TextBox_WordMouseEnter(object sender, WordLocationEventArgs e)
		{
			var error = _model.Error;
			if (error != null && e.Start <= error.Position + Math.Max(error.Length, 1) && error.Position <= e.Start + e.Word.Length)
			{
				_textBox.ShowErrorToolTip(error, e.Start);
				return;
			}
			var item = _model.FindItem(e.Word);
			if (item != null)
				_textBox.ShowDescriptionToolTip(item, e.Start);
		}

		#endregion
	}
}
