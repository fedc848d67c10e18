using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.ExpressionEditor.Engine;
using C1.Util.Licensing;
using C1.Win.ExpressionEditor.Design;
using C1.Win.ExpressionEditor.Localization;

namespace C1.Win.ExpressionEditor
{
	/// <summary>
	/// The expressions of a data-bound control's columns, evaluated over the control's data source
	/// one item (row) at a time; the grid loads it by name and calls it by reflection.
	/// </summary>
	[Designer(typeof(ExpressionEditorCollectionDesigner))]
	[ToolboxItem(true)]
	public class ExpressionEditorCollection : Component
	{
		private readonly ExpressionEngine _engine = new ExpressionEngine();
		private readonly Dictionary<string, string> _expressions = new Dictionary<string, string>();
		// the dialog is made on the first open (behind the editor's licence check) and shown again after
		private ExpressionEditorForm _form;
		private object _theme;

		/// <summary>
		/// Gets or sets the data source whose fields the expressions use.
		/// </summary>
		[AttributeProvider(typeof(IListSource))]
		[DefaultValue(null)]
		public object DataSource
		{
			get { return _engine.DataSource; }
			set { SetDataSource(value, DataMember); }
		}

		/// <summary>
		/// Gets or sets the list of the data source whose fields the expressions use.
		/// </summary>
		[DefaultValue("")]
		public string DataMember
		{
			get { return _engine.DataMember; }
			set { SetDataSource(DataSource, value); }
		}

		/// <summary>
		/// Gets or sets the item (row) the expressions are evaluated for.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ItemContext { get; set; }

		/// <summary>
		/// Gets the names of the columns that have an expression.
		/// </summary>
		[Browsable(false)]
		public ICollection<string> Names
		{
			get { return _expressions.Keys; }
		}

		/// <summary>
		/// Sets the expression of a column, adding the column when it has none.
		/// </summary>
		public void Update(string name, string expression)
		{
			_expressions[name] = expression;
		}

		/// <summary>
		/// Removes the expression of a column; false when it has none.
		/// </summary>
		public bool Remove(string name)
		{
			return _expressions.Remove(name);
		}

		/// <summary>
		/// Moves the expression of a column to a new name; false when the column has none or the
		/// new name is taken.
		/// </summary>
		public bool Rename(string oldName, string newName)
		{
			string expression;
			if (!_expressions.TryGetValue(oldName, out expression) || _expressions.ContainsKey(newName))
				return false;
			_expressions.Remove(oldName);
			_expressions[newName] = expression;
			return true;
		}

		/// <summary>
		/// Gets the first error of a column's expression, or null.
		/// </summary>
		public ErrorInfo Check(string name)
		{
			return _engine.Check(GetExpression(name));
		}

		/// <summary>
		/// Evaluates the expression of a column for <see cref="ItemContext"/>.
		/// </summary>
		public object Evaluate(string name)
		{
			return _engine.Evaluate(GetExpression(name), ItemContext);
		}

		/// <summary>
		/// Shows the expression editor dialog over the data source for a column's expression, with the
		/// given caption at the given screen location; returns the edited expression on OK, else the
		/// column's expression as it was.
		/// </summary>
		public string OpenExpressionEditorForm(string name, string caption, bool showApplyButton, Point location)
		{
			string expression;
			_expressions.TryGetValue(name, out expression);
			if (_form == null)
				_form = new ExpressionEditorForm();
			_form.ThemeChanged(_theme);
			_form.Editor.SetDataSource(DataSource, DataMember);
			_form.Text = caption;
			_form.StartPosition = FormStartPosition.Manual;
			_form.Location = location;
			_form.ShowApplyButton = showApplyButton;
			_form.Expression = expression;
			return _form.ShowDialog() == DialogResult.OK ? _form.Expression : expression;
		}

		/// <summary>
		/// Keeps a theme (such as the grid's) for the expression editor dialog, applied each time it is
		/// shown; null restores the defaults.
		/// </summary>
		public void ThemeChanged(object theme)
		{
			_theme = theme;
		}

		/// <summary>
		/// Shows the about box.
		/// </summary>
		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _form != null)
			{
				_form.Dispose();
				_form = null;
			}
			base.Dispose(disposing);
		}

		private string GetExpression(string name)
		{
			string expression;
			if (!_expressions.TryGetValue(name, out expression))
				throw new ArgumentException(string.Format(Localization.Strings.Errors.EditorNotFound, name), "name");
			return expression;
		}

		private void SetDataSource(object dataSource, string dataMember)
		{
			try
			{
				_engine.SetDataSource(dataSource, dataMember);
			}
			catch (ArgumentException ex)
			{
				throw new ArgumentException(Localization.Strings.Errors.DataMemberNotExist, "DataMember", ex);
			}
		}
	}
}
