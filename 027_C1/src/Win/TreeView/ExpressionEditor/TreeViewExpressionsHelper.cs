using System;
using System.Linq;
using C1.Win.ExpressionEditor;

namespace C1.Win.TreeView.ExpressionEditor
{
	/// <summary>
	/// Joins the tree's expression columns to the expression editors of C1.Win.ExpressionEditor,
	/// loaded at run time; without that assembly no expression is supported.
	/// </summary>
	internal class TreeViewExpressionsHelper : BaseExpressionHelper
	{
		private readonly TreeModel _model;

		public TreeViewExpressionsHelper(TreeModel model)
		{
			_model = model;
		}

		/// <summary>
		/// Gets whether no expression editors are attached.
		/// </summary>
		public bool IsEmpty
		{
			get { return ExpressionEditors == null; }
		}

		protected override object DataSource
		{
			get { return _model.BindingInfo.DataSource; }
		}

		protected override string DataMember
		{
			get { return _model.BindingInfo.DataMember; }
		}

		/// <summary>
		/// Loads and attaches the expression editors.
		/// </summary>
		public void Attach()
		{
			AttachExpressionEditor();
		}

		/// <summary>
		/// Hands the data source on to the expression editors.
		/// </summary>
		public bool UpdateDataSource()
		{
			return UpdateSource();
		}

		/// <summary>
		/// Hands a column's expression on to the expression editors.
		/// </summary>
		public void UpdateExpression(C1TreeColumn column)
		{
			if (IsExpressionSupported && !string.IsNullOrEmpty(column.Name))
			{
				string[] expressions = column.ExpressionInfo.Expressions;
				if (expressions != null && expressions.Length > 0)
					UpdateMethod(column.Name, expressions[0]);
				else
					RemoveMethod(column.Name);
			}
		}

		/// <summary>
		/// Hands the expressions of all columns on to the expression editors.
		/// </summary>
		public void UpdateExpressions()
		{
			foreach (C1TreeColumn column in _model.Columns.Where(c => c.IsExpressionColumn))
				UpdateExpression(column);
		}

		/// <summary>
		/// Renames a column's expression.
		/// </summary>
		public bool Rename(string oldName, string newName)
		{
			return IsExpressionSupported && RenameMethod(oldName, newName);
		}
	}
}
