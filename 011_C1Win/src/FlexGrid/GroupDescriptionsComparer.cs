using System;
using System.Collections;
using System.ComponentModel;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Compares two rows of an unbound grid by the columns of its group descriptions, each in its sort
	/// direction.
	/// </summary>
	internal class GroupDescriptionsComparer : IComparer
	{
		private readonly C1FlexGridBase _grid;

		internal GroupDescriptionsComparer(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		public int Compare(object x, object y)
		{
			Row r1 = (Row)x, r2 = (Row)y;
			GridModel model = _grid.GridModel;
			foreach (GroupDescription gd in _grid.GroupDescriptions)
			{
				if (!gd.SortDirection.HasValue)
					continue;
				int col = model._cols.IndexOf(gd.PropertyName);
				if (col < 0)
					continue;
				int cmp = model.Compare(model.GetData(r1.Index, col), model.GetData(r2.Index, col));
				if (cmp != 0)
					return gd.SortDirection.Value == ListSortDirection.Descending ? -cmp : cmp;
			}
			return r1.Index.CompareTo(r2.Index);
		}
	}
}
