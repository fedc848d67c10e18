using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The drop-down form that edits a column's filter: the distinct values of the column to tick (the
	/// value filter) and a "contains" condition (the condition filter). OK applies it, Clear removes it.
	/// </summary>
	internal class FilterEditorForm : Form
	{
		private C1FlexGridBase _grid;
		private int _col;
		private IC1ColumnFilter _filter;
		private readonly CheckedListBox _values = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
		private readonly TextBox _condition = new TextBox { Dock = DockStyle.Top };
		private readonly Button _ok = new Button { Text = "OK", Dock = DockStyle.Right };
		private readonly Button _clear = new Button { Text = "Clear", Dock = DockStyle.Left };

		internal FilterEditorForm()
		{
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Size = new Size(220, 260);
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
			buttons.Controls.Add(_ok);
			buttons.Controls.Add(_clear);
			Controls.Add(_values);
			Controls.Add(_condition);
			Controls.Add(buttons);
			_ok.Click += delegate { Apply(); Close(); };
			_clear.Click += delegate { _filter.Reset(); _grid.ApplyFilters(); Close(); };
			FormClosed += delegate { IsClosed = true; };
		}

		/// <summary>Whether the form was closed.</summary>
		internal bool IsClosed { get; private set; }

		/// <summary>
		/// Shows the editor of a column's filter below the column's header.
		/// </summary>
		internal void Show(C1FlexGridBase grid, int col, Rectangle rcScreen, IC1ColumnFilter filter)
		{
			_grid = grid;
			_col = col;
			_filter = filter;
			Text = grid.Cols[col].Caption;
			Location = new Point(rcScreen.Left, rcScreen.Bottom);
			ValueFilter vf = filter as ValueFilter ?? (filter is ColumnFilter ? ((ColumnFilter)filter).ValueFilter : null);
			ConditionFilter cf = filter as ConditionFilter ?? (filter is ColumnFilter ? ((ColumnFilter)filter).ConditionFilter : null);
			_values.Visible = vf != null;
			_condition.Visible = cf != null;
			if (vf != null)
			{
				foreach (object v in GetDistinctValues())
					_values.Items.Add(v, vf.ShowValues == null || Array.IndexOf(vf.ShowValues, v) >= 0);
			}
			if (cf != null && cf.Condition1.Operator == ConditionOperator.Contains)
				_condition.Text = cf.Condition1.Parameter as string;
			grid.RaiseCustomizeFilterEditor(new CustomizeFilterEditorEventArgs(col, this));
			Show(grid.FindForm());
		}

		private List<object> GetDistinctValues()
		{
			var values = new List<object>();
			for (int r = _grid.Rows.Fixed; r < _grid.Rows.Count; r++)
			{
				Row row = _grid.Rows[r];
				if (row.IsNode || row.IsFooter || row.IsNew)
					continue;
				object v = _grid.GetData(r, _col);
				if (v != null && !values.Contains(v))
					values.Add(v);
			}
			values.Sort(Util.Types.Compare);
			return values;
		}

		/// <summary>
		/// Writes the ticked values and the condition to the filter and applies the grid's filters.
		/// </summary>
		internal void Apply()
		{
			ValueFilter vf = _filter as ValueFilter ?? (_filter is ColumnFilter ? ((ColumnFilter)_filter).ValueFilter : null);
			ConditionFilter cf = _filter as ConditionFilter ?? (_filter is ColumnFilter ? ((ColumnFilter)_filter).ConditionFilter : null);
			if (vf != null)
			{
				var shown = new List<object>();
				foreach (object v in _values.CheckedItems)
					shown.Add(v);
				vf.ShowValues = shown.Count == _values.Items.Count ? null : shown.ToArray();
			}
			if (cf != null)
			{
				cf.Reset();
				if (_condition.Text.Length > 0)
				{
					cf.Condition1.Operator = ConditionOperator.Contains;
					cf.Condition1.Parameter = _condition.Text;
				}
			}
			_grid.ApplyFilters();
		}
	}
}
