using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The footers of the grid: the descriptions of the footer rows, the rows made from them, and
	/// whether they stay fixed at the bottom of the grid.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Footers
	{
		private C1FlexGridBase _grid;
		private bool _fixed;

		internal Footers(C1FlexGridBase grid)
		{
			_grid = grid;
			Descriptions = new List<FooterDescription>();
			Rows = new List<Row>();
		}

		/// <summary>
		/// Gets the descriptions of the footer rows.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<FooterDescription> Descriptions { get; private set; }

		/// <summary>
		/// Gets or sets whether the footer rows stay at the bottom of the grid while it scrolls.
		/// </summary>
		[DefaultValue(false)]
		public bool Fixed
		{
			get { return _fixed; }
			set
			{
				_fixed = value;
				_grid.Invalidate();
			}
		}

		/// <summary>
		/// The footer rows in the grid.
		/// </summary>
		internal List<Row> Rows { get; private set; }

		/// <summary>
		/// Whether fixed footer rows are shown.
		/// </summary>
		internal bool HasFixed
		{
			get { return _fixed && Rows.Count > 0; }
		}

		/// <summary>
		/// The height the fixed footer rows take at the bottom of the grid.
		/// </summary>
		internal int Height
		{
			get
			{
				if (!HasFixed)
					return 0;
				int h = 0;
				foreach (Row r in Rows)
					h += r.HeightDisplay;
				return h;
			}
		}

		/// <summary>
		/// The rectangle of the fixed footer rows.
		/// </summary>
		internal Rectangle GetRectangle()
		{
			Rectangle rc = _grid.ClientRectangle;
			int h = Height;
			return new Rectangle(rc.X, rc.Bottom - h, rc.Width, h);
		}

		/// <summary>
		/// Gets the column an aggregate is computed on, or null.
		/// </summary>
		internal Column GetColumn(AggregateDefinition agg)
		{
			if (!string.IsNullOrEmpty(agg.PropertyName))
				return _grid.Cols[agg.PropertyName];
			return null;
		}
	}
}
