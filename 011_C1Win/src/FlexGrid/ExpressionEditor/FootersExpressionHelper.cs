/*
 * Evaluates a footer expression over the grid's data source or, when there is none, over the
 * grid's plain data rows. GetFooterValue attaches the editor on first use and refreshes the source
 * and member on later calls. It then stores the expression as a method under Name, sets
 * ItemContext and evaluates that method. Name is prefixed with the view's name, so each view
 * evaluates its own method.
 */
using System.Collections;
using System.Collections.Generic;

namespace C1.Win.FlexGrid.ExpressionEditor
{
	internal class FootersExpressionHelper : C1.Win.ExpressionEditor.BaseExpressionHelper
	{
		GridModel _owner;
		public string Name { get; private set; } = c_defaultName;
		const string c_defaultName = "Footer";
        public FootersExpressionHelper(GridModel owner)
		{
			_owner = owner;
		}
		protected override object DataSource
		{
			get
			{
				return _owner.GetDataSource() ?? GetUnbound();
			}
		}

		protected override string DataMember
		{
			get
			{
				return _owner.GetDataMember();
			}
		}

		public override void OnExpressionEditorCollectionChanged(object collection)
		{
			Name = (_owner?.View == null) ? c_defaultName : _owner.View.Name + c_defaultName;
			base.OnExpressionEditorCollectionChanged(collection);
		}
		public object GetFooterValue(object context, string expression)
		{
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

		private IEnumerable GetUnbound()
		{
			int i = 0;
			foreach(Row row in _owner._rows)
			{
				// Fixed rows, node rows and footer rows are skipped, so aggregates only see data
				// rows.
				if(i >= _owner.View.Rows.Fixed && !row.IsNode && !row.IsFooter) yield return row;
				i++;
			}
			yield break;
		}
	}
}
