using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// The completion popup: a list of expression items under the caret of the editor's text box,
	/// shown without taking the focus from it, with the selected item's description beside it.
	/// </summary>
	internal class ListBoxPopupForm : Form
	{
		/// <summary>
		/// The popup is never taller than ten rows; further items scroll.
		/// </summary>
		private const int MaxVisibleItems = 10;

		private readonly IExpressionTextEditor _editor;
		private readonly EditorThemeProvider _themeProvider;
		private readonly BaseIntelliModule _owner;
		private readonly ListBox _listBox;
		private readonly SuperTooltipElement _toolTip = new SuperTooltipElement();

		public ListBoxPopupForm(IExpressionTextEditor editor, EditorThemeProvider themeProvider, BaseIntelliModule owner)
		{
			_editor = editor;
			_themeProvider = themeProvider;
			_owner = owner;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			// OwnerDrawFixed gives every row ItemHeight and paints it in DrawItem. IntegralHeight
			// false lets the list fill the client area instead of rounding to whole rows.
			_listBox = new ListBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, DrawMode = DrawMode.OwnerDrawFixed, IntegralHeight = false };
			_listBox.DrawItem += ListBox_DrawItem;
			// Only a double click raises ItemSelected, and only when an item is selected.
			_listBox.DoubleClick += (s, e) => OnItemSelected();
			_listBox.SelectedIndexChanged += (s, e) => ShowDescription();
			Controls.Add(_listBox);
			UpdatePopupStyle();
			UpdatePopupItemStyle();
		}

		/// <summary>Occurs when an item is chosen with the mouse.</summary>
		public event EventHandler ItemSelected;

		public ListBoxItem SelectedItem
		{
			get { return _listBox.SelectedItem as ListBoxItem; }
		}

		/// <summary>Gets the items the list shows.</summary>
		public IEnumerable<ListBoxItem> Items
		{
			get { return _listBox.Items.Cast<ListBoxItem>(); }
		}

		protected override bool ShowWithoutActivation
		{
			// The popup shows without activating, so the focus and the caret stay in the editor's
			// text box.
			get { return true; }
		}

		private ExpressionEditorTheme Theme
		{
			get { return _themeProvider.CurrentTheme; }
		}

		protected override void Dispose(bool disposing)
		{
			// The tooltip is not in Controls, so it has to be disposed here.
			if (disposing)
				_toolTip.Dispose();
			base.Dispose(disposing);
		}

		public void UpdateItems(List<ListBoxItem> items)
		{
			_listBox.BeginUpdate();
			_listBox.Items.Clear();
			_listBox.Items.AddRange(items.ToArray());
			_listBox.EndUpdate();
			// The first item is selected only while the popup is shown, which also shows its
			// description. Neither this nor the item change resizes the popup.
			if (Visible && _listBox.Items.Count > 0)
				_listBox.SelectedIndex = 0;
		}

		/// <summary>Shows the popup under the caret of the text box.</summary>
		public void OpenPopup()
		{
			// The caret's client point is turned into screen coordinates because the popup is a
			// top-level form.
			Location = _editor.PointToScreen(_editor.GetBottomCharPosition(_editor.SelectionStart));
			UpdateSize();
			Form owner = _editor.FindForm();
			// Owning the popup by the editor's form keeps it with that form. Owner is only set
			// when it changes.
			if (owner != null && Owner != owner)
				Owner = owner;
			Show();
		}

		/// <summary>
		/// This hides the base member, so Hide called through a Form or Control reference leaves
		/// the tooltip open.
		/// </summary>
		public new void Hide()
		{
			_toolTip.Hide();
			base.Hide();
		}

		/// <summary>Selects the first item starting with the text, else the first containing it.</summary>
		public void SelectItemByCurrentString(string text)
		{
			var items = Items.ToList();
			int index = items.FindIndex(i => i.Name.StartsWith(text, StringComparison.OrdinalIgnoreCase));
			if (index < 0)
				index = items.FindIndex(i => i.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
			// When nothing matches, the first item is selected; an empty list gets -1. For
			// example, "su" finds "Sum" by prefix, and "um" finds it by containment.
			_listBox.SelectedIndex = Math.Max(index, items.Count > 0 ? 0 : -1);
		}

		public void ScrollToSelectedItem()
		{
			int index = _listBox.SelectedIndex;
			// The row count is at least 1, for example a client height of 180 with an ItemHeight
			// of 18 gives 10.
			int visible = Math.Max(1, _listBox.ClientSize.Height / _listBox.ItemHeight);
			if (index >= 0 && (index < _listBox.TopIndex || index >= _listBox.TopIndex + visible))
				_listBox.TopIndex = Math.Max(0, index - visible + 1);
		}

		public void ScrollToPrevItem()
		{
			// Moving stops at the first and last items and does not wrap.
			if (_listBox.SelectedIndex > 0)
				_listBox.SelectedIndex--;
			ScrollToSelectedItem();
		}

		public void ScrollToNextItem()
		{
			if (_listBox.SelectedIndex < _listBox.Items.Count - 1)
				_listBox.SelectedIndex++;
			ScrollToSelectedItem();
		}

		/// <summary>Fits the popup to the widest item and at most ten rows.</summary>
		public void UpdateSize()
		{
			var pad = Theme.Popup.Padding;
			// The width starts at 120. Each item adds a square as wide as a row for its icon, plus
			// 8: text 90 px wide with ItemHeight 18 gives 116, so the width stays 120.
			int width = 120;
			using (Graphics g = CreateGraphics())
			{
				foreach (var item in Items)
					width = Math.Max(width, (int)g.MeasureString(item.Name, _listBox.Font).Width + _listBox.ItemHeight + 8);
			}
			// There is at least one row even when the list is empty, and at most ten: 25 items
			// give 10 rows.
			int rows = Math.Max(1, Math.Min(MaxVisibleItems, _listBox.Items.Count));
			ClientSize = new Size(width + pad.Left + pad.Right, rows * _listBox.ItemHeight + pad.Top + pad.Bottom);
		}

		public void UpdatePopupStyle()
		{
			var style = Theme.Popup;
			// The form shows the border colour. Its padding is the popup padding plus the border,
			// so the strip around the list is painted in that colour.
			BackColor = style.BorderColor;
			Padding = new Padding(style.Padding.Left + style.Border.Left, style.Padding.Top + style.Border.Top, style.Padding.Right + style.Border.Right, style.Padding.Bottom + style.Border.Bottom);
			_listBox.BackColor = style.BackColor;
		}

		public void UpdatePopupItemStyle()
		{
			var style = Theme.PopupItem;
			_listBox.Font = style.Font;
			// Rows are at least 18 px: a 15 px font with padding 2 and 2 gives 15+2+2+2 = 21.
			_listBox.ItemHeight = Math.Max(18, style.Font.Height + style.Padding.Top + style.Padding.Bottom + 2);
			_listBox.ForeColor = style.ForeColor;
			_listBox.Invalidate();
		}

		public void UpdateTooltipStyle()
		{
			var style = Theme.PopupItem;
			_toolTip.Font = style.Font;
			_toolTip.BackColor = Theme.Popup.BackColor;
			_toolTip.ForeColor = style.ForeColor;
		}

		private void OnItemSelected()
		{
			if (SelectedItem != null)
				ItemSelected?.Invoke(this, EventArgs.Empty);
		}

		private void ShowDescription()
		{
			// The description shows only while the popup is visible, 2 px to the right of it.
			if (Visible && SelectedItem != null)
				_toolTip.Show(Util.ToolTipHelper.GetDescriptionToolTip(SelectedItem.Item, Theme.SyntaxStyles), this, new Point(Width + 2, 0));
		}

		private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			// The index is -1 when the list is empty.
			if (e.Index < 0)
				return;
			var item = (ListBoxItem)_listBox.Items[e.Index];
			var style = Theme.PopupItem;
			bool selected = (e.State & DrawItemState.Selected) != 0;
			Color back = selected ? style.Selected.BackColor : style.BackColor;
			Color fore = selected ? style.Selected.ForeColor : style.ForeColor;
			using (var brush = new SolidBrush(back))
				e.Graphics.FillRectangle(brush, e.Bounds);
			int x = e.Bounds.X + 2;
			if (item.Image != null)
				e.Graphics.DrawImage(item.Image, x, e.Bounds.Y + (e.Bounds.Height - item.Image.Height) / 2, item.Image.Width, item.Image.Height);
			// Text starts after a square as wide as the row, so names line up whether or not an
			// item has an icon.
			x += e.Bounds.Height + 2;
			TextRenderer.DrawText(e.Graphics, item.Name, style.Font, new Rectangle(x, e.Bounds.Y, e.Bounds.Right - x, e.Bounds.Height), fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
		}
	}
}
