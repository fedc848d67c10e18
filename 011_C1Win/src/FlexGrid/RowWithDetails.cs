using System;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// A data row that owns a detail row below it; collapsing it hides the detail row.
	/// </summary>
	internal class RowWithDetails : Row
	{
		private DetailRow _detailRow;
		private bool _collapsed = true;

		internal RowWithDetails(RowCollection rows) : base(rows)
		{
		}

		/// <summary>
		/// The detail row; setting it pairs the two rows and hides the detail row while collapsed.
		/// </summary>
		internal DetailRow DetailRow
		{
			get { return _detailRow; }
			set
			{
				_detailRow = value;
				if (value != null)
				{
					value.Parent = this;
					value.SetFlags(RowColFlags.Invisible, _collapsed);
				}
			}
		}

		/// <summary>
		/// Whether the details are hidden.
		/// </summary>
		internal bool Collapsed
		{
			get { return _collapsed; }
			set
			{
				if (_collapsed == value)
					return;
				_collapsed = value;
				if (_detailRow == null)
					return;
				_detailRow.SetFlags(RowColFlags.Invisible, value);
				if (value)
					_detailRow.RemoveControlIfExist();
				if (_coll != null)
				{
					_coll.SetDirty();
					_coll.NotifyViews(GridChangedTypeEnum.LayoutChanged);
				}
				if (!value)
					_detailRow.CreateControlIfNotExist();
			}
		}
	}
}
