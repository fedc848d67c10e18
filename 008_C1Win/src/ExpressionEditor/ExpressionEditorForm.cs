using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.ExpressionEditor
{
	/// <summary>
	/// A dialog that edits an expression in an expression editor with its button panel; OK returns
	/// the edited expression in <see cref="Expression"/>.
	/// </summary>
	public class ExpressionEditorForm : Form
	{
		private readonly C1ExpressionEditor _editor;
		private readonly C1ExpressionEditorPanel _panel;
		private readonly Button _apply;

		/// <summary>
		/// Creates the dialog.
		/// </summary>
		public ExpressionEditorForm()
			: this(new C1ExpressionEditor(), new C1ExpressionEditorPanel())
		{
		}

		internal ExpressionEditorForm(C1ExpressionEditor editor, C1ExpressionEditorPanel panel)
		{
			_editor = editor;
			_panel = panel;
			Text = "Expression Editor";
			ClientSize = new Size(520, 380);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			_apply = new Button { Text = "Apply" };
			_apply.Click += (s, e) => Apply?.Invoke(this, EventArgs.Empty);
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			buttons.Controls.AddRange(new Control[] { cancel, ok, _apply });
			AcceptButton = ok;
			CancelButton = cancel;
			_editor.Dock = DockStyle.Fill;
			_panel.Dock = DockStyle.Bottom;
			_panel.Height = 190;
			_panel.ExpressionEditor = _editor;
			Controls.Add(_editor);
			Controls.Add(_panel);
			Controls.Add(buttons);
		}

		/// <summary>
		/// Occurs when the Apply button is clicked.
		/// </summary>
		public event EventHandler Apply;

		/// <summary>
		/// Gets or sets the expression the dialog edits.
		/// </summary>
		public string Expression
		{
			get { return _editor.Expression; }
			set { _editor.Expression = value; }
		}

		internal C1ExpressionEditor Editor
		{
			get { return _editor; }
		}

		/// <summary>
		/// Gets or sets whether the Apply button is shown.
		/// </summary>
		public bool ShowApplyButton
		{
			get { return _apply.Visible; }
			set { _apply.Visible = value; }
		}

		/// <summary>
		/// Applies a theme to the editor and the panel.
		/// </summary>
		public void ThemeChanged(object theme)
		{
			_editor.ThemeChanged(theme);
			_panel.ThemeChanged(theme);
		}
	}
}
