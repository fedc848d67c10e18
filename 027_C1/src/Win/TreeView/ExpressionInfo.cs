using System;
using System.ComponentModel;
using C1.Win.TreeView.Localization;

namespace C1.Win.TreeView
{
	/// <summary>
	/// The expressions a column calculates its values with, one for each level.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ExpressionInfo
	{
		private readonly C1TreeColumn _column;
		private string[] _expressions;
		private bool _isEditable;

		internal ExpressionInfo(C1TreeColumn column)
		{
			_column = column;
		}

		/// <summary>
		/// Gets or sets the expressions, one for each level.
		/// </summary>
		[C1Description("ExpressionInfo.Expressions", "Gets or sets the expressions, one for each level."), DefaultValue(null)]
		public string[] Expressions
		{
			get { return _expressions; }
			set
			{
				_expressions = value;
				_column.Parent?.TreeModel?.Expressions?.UpdateExpression(_column);
				_column.OnExpressionChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets whether the user may edit the expressions.
		/// </summary>
		[C1Description("ExpressionInfo.IsEditable", "Gets or sets whether the user may edit the expressions."), DefaultValue(false)]
		public bool IsEditable
		{
			get { return _isEditable; }
			set
			{
				if (_isEditable != value)
				{
					_isEditable = value;
					_column.OnAllowExpressionEditingChanged(EventArgs.Empty);
				}
			}
		}

		internal bool ShouldSerialize()
		{
			return _expressions != null || _isEditable;
		}

		internal void Reset()
		{
			Expressions = null;
			IsEditable = false;
		}

		/// <summary>
		/// Provides a string representation of this object.
		/// </summary>
		public override string ToString()
		{
			return _expressions == null ? string.Empty : string.Join("\\", _expressions);
		}
	}
}
