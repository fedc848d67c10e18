/*
 * Evaluates a group expression over a range of grid rows. GetGroupValue stores the inclusive row
 * bounds in fields before the source is refreshed or attached, so the DataSource getter filters by
 * them. Within the range, a bound row is replaced by its DataSource record, and any other row is
 * passed on as the Row itself. The method name is prefixed with the view's name, like the footer
 * helper.
 */
using System.Collections;
using System.Collections.Generic;
using C1.Win.FlexGrid.Util;

namespace C1.Win.FlexGrid.ExpressionEditor
{
	internal class GroupExpressionHelper : C1.Win.ExpressionEditor.BaseExpressionHelper
	{
		GridModel _owner;

		public string Name { get; private set; } = c_defaultName;
		const string c_defaultName = "Group";
		/// <summary>
		/// -1 means no range has been set, and DataSource then returns the whole row collection;
		/// once set, the bounds stay in place until the next GetGroupValue call.
		/// </summary>
		private int _startRow = -1;
		private int _finishRow = -1;

		public GroupExpressionHelper(GridModel owner)
		{
			_owner = owner;
		}

		protected override object DataSource
		{
			get
			{
				if(_startRow != -1) return GetFiltered(_owner._rows);
				else
				{
					var source = _owner._rows as IEnumerable;
					return source;
				}
			}
		}

		protected override string DataMember
		{
			get
			{
				return null;
			}
		}

		public override void OnExpressionEditorCollectionChanged(object collection)
		{
			Name = (_owner?.View == null) ? c_defaultName : _owner.View.Name + c_defaultName;
			base.OnExpressionEditorCollectionChanged(collection);
		}
		internal IEnumerable GetFiltered(object source)
		{
			var coll = source as IEnumerable;
			if(coll == null)
			{
				yield return null;
			}
			int i = 0;
			foreach(var row in coll)
			{
				// Both bounds are inclusive: startRow 3 and finishRow 5 yield rows 3, 4 and 5.
				if(i >= _startRow && i <= _finishRow)
				{
					var r = row as Row;
					if(r != null && r.DataIndex > -1)
					{
						yield return r.DataSource;
					}
					else yield return row;
				}
				i++;
			}
			yield break;
		}

		public object GetGroupValue(object context, string expression, int startRow, int finishRow)
		{
			// The bounds must be set before UpdateSource or AttachExpressionEditor, because both
			// read DataSource, which depends on these fields.
			_startRow = startRow;
			_finishRow = finishRow;
			if(ExpressionEditors == null) AttachExpressionEditor();
			else
			{
				UpdateSource();
				UpdateDataMember(); 
			}
			UpdateMethod(Name, expression);
			SetProperty( "ItemContext", context );
            var result = EvaluateMethod( Name );

            return result;
		}
	}
}
