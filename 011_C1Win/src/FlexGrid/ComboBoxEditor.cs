using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// The drop-down editor of the grid's cells: a combo box of the cell's ComboList choices or of its
	/// DataMap values.
	/// </summary>
	public class ComboBoxEditor : ComboBox, IC1EmbeddedEditor
	{
		private C1FlexGridBase _grid;

		internal ComboBoxEditor(C1FlexGridBase grid)
		{
			_grid = grid;
			Visible = false;
		}

		/// <summary>
		/// Fills the list from a cell's ComboList ('|'-separated; a leading '|' allows free text) or DataMap.
		/// </summary>
		internal void Fill(int row, int col)
		{
			Items.Clear();
			GridModel model = _grid.GridModel;
			IDictionary map = model.GetCellDataMap(row, col);
			string list = model.GetCellComboList(row, col);
			DropDownStyle = ComboBoxStyle.DropDownList;
			if (map != null)
			{
				foreach (object v in map.Values)
					Items.Add(v);
			}
			else if (!string.IsNullOrEmpty(list))
			{
				if (list.StartsWith("|"))
				{
					DropDownStyle = ComboBoxStyle.DropDown;
					list = list.Substring(1);
				}
				foreach (string s in list.Split('|'))
					if (s.Length > 0)
						Items.Add(s);
			}
		}

		public object C1EditorGetValue()
		{
			return Text;
		}

		public void C1EditorUpdateBounds(Rectangle rc)
		{
			Bounds = rc;
		}
	}
}
