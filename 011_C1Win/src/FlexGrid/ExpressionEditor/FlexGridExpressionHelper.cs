/*
 * Connects the grid model to the expression engine's base helper. The base class reads the data
 * source, data member, row records and column expressions through the overrides here. It writes
 * evaluated values back through SetData and then repaints the affected cell, or the whole grid
 * when an expression changes. A column is unbound when no property of the data source matches its
 * name. Only unbound columns that allow expression editing can be edited.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using C1.Win.ExpressionEditor;

namespace C1.Win.FlexGrid.ExpressionEditor
{
	internal class FlexGridExpressionHelper : C1.Win.ExpressionEditor.GridExpressionHelper
	{
		GridModel _owner;
		public FlexGridExpressionHelper(GridModel owner)
		{
			_owner = owner;
			ReservedNames = new List<string>();
			UnboundCalcData = new FlexGridUnboundData( owner );
		}
			 
		/// <summary>
		/// All three conditions must hold, so a bound column or a fixed column is never editable
		/// here.
		/// </summary>
		public bool IsColumnExpressionEditable(int col)
		{
			return IsExpressionSupported && _owner._cols[col].AllowExpressionEditing && IsUnboundColumn(col);
		}

		public bool IsUnboundColumn(int col)
		{
			// Columns with an index below the fixed count are never reported as unbound.
			if(col < _owner._cols.Fixed) return false;
			return IsUnboundColumn(_owner._cols[col]);
		}

		public bool IsUnboundColumn(Column column)
		{
			// With no property descriptors, every column counts as unbound; otherwise, a column is
			// unbound when no property has its name.
			if(_owner._dataSource._props == null) return true;
			return _owner._dataSource._props[column.Name] == null;
		}

		public void OpenExpressionEditorForm(int col)
		{
			if(IsExpressionSupported)
			{
				// The editor method is found by name through reflection; if it is not found, the
				// call does nothing.
				MethodInfo mi = ExpressionEditors.GetType().GetMethod("OpenExpressionEditorForm");
				if(mi != null)
				{
					C1.Win.FlexGrid.Column column = _owner._cols[col];
					string colname = column.Name;
					if(IsValidColumnName(colname))
					{
						// When the unbound store has no entry for this column yet,
						// UpdateExpression is called for it before the editor opens.
						if(UnboundCalcData == null || !UnboundCalcData.Contains(colname))
						{
							UpdateExpression(column.Name);
						}

						string caption = string.Format("Edit Expression of the {0} column", colname);
						System.Drawing.Point location = new System.Drawing.Point(Cursor.Position.X, Cursor.Position.Y);
						// The arguments are the column name, the caption, false and the cursor
						// position; a null result sets the expression to an empty string.
						string expr = (string)mi.Invoke(ExpressionEditors, new object[] {colname, caption, false, location});
						_owner._cols[col].Expression = expr == null? "":expr;
					}
					else
					{
						throw new ExpressionException(RuntimeStrings.Errors.InvalidExpressionColumnName);
					}
				}
			}
		}

		protected override object DataSource
		{
			get
			{
				return _owner.GetDataSource();
			}
		}

		protected override string DataMember
		{
			get
			{
				return _owner.GetDataMember();
			}
		}
		protected override void SetGridData(int row, string columnName, object value)
		{
			// The column name is turned into a column index with IndexOf(name, true) before the
			// value is written.
			_owner.SetData(row, _owner._cols.IndexOf(columnName, true), value);
		}
		
		protected override bool TryGetGridRowData(int row, out object value)
		{
			var fiRow = _owner._rows[row];
			// A row with DataIndex -1 has no bound record, so the method reports false and sets
			// value to null.
			if(fiRow.DataIndex > -1)
			{
				value = fiRow.DataSource;
				return true;
			}
			else
			{
				value = null;
				return false;
			}
		}

		protected override string GetColumnExpression(string column)
		{
			return _owner._cols[column].Expression;
		}

		protected override bool IsExpressionColumn(string column)
		{
			return _owner._cols[column].IsExpressionColumn;
		}

		protected override bool IsUnboundColumn(string column)
		{
			return IsUnboundColumn(_owner._cols[column]);
		}

		public override void UpdateExpressions()
		{
			foreach(C1.Win.FlexGrid.Column col in _owner._cols)
			{
				if(col.IsExpressionColumn) UpdateExpression(col.Name);
			}
		}

		protected override void OnEvaluated(int row, string columnName)
		{
			// Only the evaluated cell is repainted, found by the row and the column's index.
			_owner.NotifyViews(GridChangedTypeEnum.RepaintRange, row, _owner._cols[columnName].Index);
		}

		protected override void OnExpressionUpdated(string columnName)
		{
			_owner.NotifyViews(GridChangedTypeEnum.RepaintGrid);
		}

		protected override void OnError(int errorCode)
		{
			// Only error code 0 throws; any other code is ignored.
			if(errorCode == 0) throw new ExpressionException(RuntimeStrings.Errors.InvalidExpressionColumnName);
		}

		public override void OnExpressionEditorCollectionChanged(object collection)
		{
			base.OnExpressionEditorCollectionChanged(collection);
			UpdateExpressions();
		}
	}

	internal class FlexGridUnboundData : C1.Win.ExpressionEditor.UnboundData
	{
		GridModel _owner;

		public FlexGridUnboundData( GridModel owner ) : base()
		{
			_owner = owner;
		}

		public override int RowCount 
		{ 
            get 
			{ 
				if( _owner == null ) return 0;
				// The count includes fixed rows, since it is the size of the whole row collection.
				return _owner._rows.Count; 
			} 
		}
	}
}
