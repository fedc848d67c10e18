using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.TreeView
{
	/// <summary>
	/// Shows a <see cref="TreeModel"/>: a header row and a row for every node whose parents are
	/// expanded, with the tree's styles, lines and check boxes. It rebuilds its rows whenever the
	/// model changes.
	/// </summary>
	internal class TreePresenter : TreePanel
	{
		/// <summary>
		/// While true, a Rebuild reached during BuildRows, for example from a handler of a model
		/// event raised there, does not nest; it sets _rebuildAgain so that the running loop builds
		/// once more.
		/// </summary>
		private bool _rebuilding;
		private bool _rebuildAgain;

		public TreePresenter(TreeModel model)
		{
			Model = model;
			Style = new C1.Framework.Style();
			Model.TreeChanged += Model_TreeChanged;
			Model.StylesChanged += Model_Changed;
			Model.SelectionChanged += Model_SelectionChanged;
			Rebuild();
		}

		/// <summary>
		/// Gets the model shown.
		/// </summary>
		public TreeModel Model { get; private set; }

		public override Color LinesColor
		{
			get { return Model.Styles.LinesColor; }
		}

		public override bool IsShowLines
		{
			get { return Model.Styles.ShowLines; }
		}

		public override int LinesWidth
		{
			get { return Model.Styles.LinesWidth; }
		}

		public override DashStyle LinesStyle
		{
			get { return Model.Styles.LinesStyle; }
		}

		/// <summary>
		/// Selects a node as a press does: with the selection modifier key it is added to or taken
		/// from the selection, else it becomes the only selected node.
		/// </summary>
		public void SelectNode(C1TreeNode node)
		{
			// Any modifier other than Ctrl or Shift is read as Alt.
			Keys modifier = Model.SelectionModifier == SelectionModifier.Ctrl ? Keys.Control
				: Model.SelectionModifier == SelectionModifier.Shift ? Keys.Shift : Keys.Alt;
			bool multi = Model.SelectionMode == C1TreeViewSelectionMode.Multi || Model.SelectionMode == C1TreeViewSelectionMode.MultiSibling;
			if (multi && (Control.ModifierKeys & modifier) == modifier)
				node.Selected = !node.Selected;
			else
				Model.ClearSelectedNodes(node);
		}

		/// <summary>
		/// The expand buttons are not children of the rows: they are tested first.
		/// </summary>
		public override Element HitTest(Point pt)
		{
			if (Visible && Bounds.Contains(pt))
			{
				// The expand buttons are tested in coordinates relative to the panel's location.
				Point p = pt;
				p.Offset(-Bounds.X, -Bounds.Y);
				foreach (TreeRow row in Rows)
				{
					// Hidden rows are skipped, and so are rows of nodes without children, which
					// have no button.
					Element hit = row.Visible ? row.ExpandButton?.HitTest(p) : null;
					if (hit != null)
						return hit;
				}
			}
			return base.HitTest(pt);
		}

		/// <summary>
		/// Builds the columns and rows from the model.
		/// </summary>
		public void Rebuild()
		{
			if (_rebuilding)
			{
				_rebuildAgain = true;
				return;
			}
			_rebuilding = true;
			try
			{
				do
				{
					// This is cleared before each pass, so only a request made during this pass
					// causes another one.
					_rebuildAgain = false;
					BuildRows();
				} while (_rebuildAgain);
			}
			finally
			{
				// This is reset even when building throws, so later rebuilds still run; SetDirty
				// and Invalidate are skipped then.
				_rebuilding = false;
			}
			SetDirty();
			Invalidate();
		}

		private void BuildRows()
		{
			TreeViewStyles styles = Model.Styles;
			Style.BackColor = styles.BackColor;
			Style.Font = styles.Font;
			// The None border style gives a zero border whatever styles.Border holds.
			Style.Border = new Thickness(styles.BorderStyle == C1TreeViewBorderStyle.None ? 0 : styles.Border);
			Style.BorderColor = styles.BorderColor;

			// The rows are always made from scratch, so elements from an earlier build are not
			// reused.
			Rows.Clear();
			Columns.Clear();
			foreach (C1TreeColumn column in Model.Columns)
			{
				GridColumn gridColumn = new GridColumn();
				gridColumn.Width = column.Width;
				gridColumn.SetFlags(ElementFlags.AutoWidth, column.AutoWidth);
				gridColumn.Visible = column.Visible;
				Columns.Add(gridColumn);
			}

			// The header is always row 0 and has no node. It gets a cell for every column, hidden
			// ones too, so child j is column j, which TreeRow.Render relies on.
			TreeRow header = new TreeRow(null);
			for (int j = 0; j < Model.Columns.Count; j++)
				header.Children.Add(CreateHeaderCell(j));
			Rows.Add(header);
			// Rows are added depth first, with each node before its children; children of
			// collapsed nodes get no rows.
			AddRows(Model.Nodes);
		}

		private void AddRows(C1TreeNodeCollection nodes)
		{
			foreach (C1TreeNode node in nodes)
			{
				TreeRow row = new TreeRow(node);
				// This is raised before any cell of the node is made, so styles set by its
				// handlers reach every cell.
				Model.RaiseApplyNodeStyles(node);
				for (int j = 0; j < Model.Columns.Count; j++)
				{
					Model.RaiseApplyNodeCellStyles(node, j);
					row.Children.Add(CreateCell(node, j));
				}
				// Only nodes with children get a button; its Checked state mirrors Expanded.
				if (node.HasChildren)
					row.ExpandButton = new ExpandButtonElement(node, row) { Checked = node.Expanded };
				Rows.Add(row);
				if (node.Expanded)
					AddRows(node.Nodes);
			}
		}

		private Element CreateHeaderCell(int columnIndex)
		{
			C1TreeColumn column = Model.Columns[columnIndex];
			TreeColumnStyles styles = column.GetActualColumnStyles();
			StackPanel cell = new StackPanel(new C1.Framework.Style(), true);
			cell.Style.BackColor = styles.HeaderBackColor;
			cell.Style.ForeColor = styles.HeaderForeColor;
			cell.Style.Padding = new Thickness(2);
			// The check box goes only into the first visible column; when no column is visible,
			// FirstOrDefault gives null and no box is added.
			if (column == Model.Columns.FirstOrDefault(x => x.Visible) && Model.HeaderCheckBox.Visible)
			{
				CheckBoxElement box = new CheckBoxElement(null) { CheckState = Model.HeaderCheckBox.CheckState };
				box.Click += (s, e) => Model.HeaderCheckBox.CheckState = box.CheckState;
				cell.Children.Add(box);
			}
			cell.Children.Add(new TextElement(column.HeaderText));
			return cell;
		}

		private Element CreateCell(C1TreeNode node, int columnIndex)
		{
			C1TreeColumn column = Model.Columns[columnIndex];
			NodeCellPresenter cell = new NodeCellPresenter(node, columnIndex);
			cell.Style.Padding = new Thickness(1);
			if (column == Model.Columns.FirstOrDefault(x => x.Visible) && Model.CheckBoxes)
			{
				CheckBoxElement box = new CheckBoxElement(node) { CheckState = node.CheckState };
				box.Click += (s, e) =>
				{
					var args = new C1TreeViewCheckBoxEventArgs() { Node = node };
					Model.RaiseNodeCheckBoxClick(args);
					// A handled click puts the box back to the node's state; otherwise the node
					// takes the box's state.
					if (args.Handled)
						box.CheckState = node.CheckState;
					else
						node.CheckState = box.CheckState;
				};
				cell.Children.Add(box);
			}
			cell.CustomContentPresenter = column.CustomContentPresenter;
			object value = node.GetValue(columnIndex);
			ICellContentPresenter content;
			// A bool or CheckState value shows as a check box and a Color as a colour picker;
			// anything else, null included, shows as text.
			if (value is bool || value is CheckState)
				content = new CheckBoxPresenterElement() { Node = node };
			else if (value is Color)
				content = new ColorPickerPresenterElement();
			else
				content = new TextPresenterElement();
			content.SetFormat(column.DisplayFormat);
			content.SetValue(value);
			cell.Content = (Element)content;
			cell.Children.Add(cell.Content);
			ApplyStyles(cell);
			return cell;
		}

		private void ApplyStyles(NodeCellPresenter cell)
		{
			C1TreeNode node = cell.Node;
			int columnIndex = cell.ColumnIndex;
			// Precedence: the node's own cell styles, then the node's styles, then the column's
			// actual styles.
			TreeNodeCellStyles styles = node.HasInternalCellStyles(columnIndex) ? node.GetNodeCellStyles(columnIndex)
				: node.HasInternalStyles ? node.GetNodeStyles() : Model.Columns[columnIndex].GetActualColumnStyles();
			cell.Style.BackColor = node.Selected ? styles.SelectedBackColor : styles.BackColor;
			// A disabled node uses gray text even when it is selected.
			cell.Style.ForeColor = !node.Enabled ? SystemColors.GrayText : node.Selected ? styles.SelectedForeColor : styles.ForeColor;
			cell.Style.Font = styles.Font;
			((ICellContentPresenter)cell.Content).SetStyle(styles);
			cell.SetDirty();
		}

		private void Model_TreeChanged(object sender, C1TreeViewChangedEventArgs e)
		{
			// Invalidate only repaints and keeps the rows; every other action rebuilds them.
			if (e.Action == C1TreeViewChangedAction.Invalidate)
				Invalidate();
			else
				Rebuild();
		}

		private void Model_Changed(object sender, EventArgs e)
		{
			Rebuild();
		}

		private void Model_SelectionChanged(object sender, C1TreeViewEventArgs e)
		{
			// Only the rows of the changed node are restyled. Cells of node rows always come from
			// CreateCell, so the cast holds for them.
			foreach (TreeRow row in Rows)
			{
				if (row.Node == e.Node)
				{
					foreach (Element cell in row.Children)
						ApplyStyles((NodeCellPresenter)cell);
				}
			}
			Invalidate();
		}
	}
}
