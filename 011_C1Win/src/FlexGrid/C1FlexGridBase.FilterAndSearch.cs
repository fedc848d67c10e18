/*
 * Handles the grid's mouse input, scrolling, scroll tips, drag-and-drop forwarding, temporary
 * cursors, clipboard copy/cut/paste, the public filter and search calls, design-time discovery of
 * controls, and the bridge to conditional formatting. Most methods are thin front ends: they raise
 * a cancelable "before" event, hand the work to _mouseHandler, _filterHandler, _dropHandler or
 * _gridModel, then raise an "after" event and invalidate. Mouse handling shares state across
 * calls: _buttons is captured on mouse down and read on double click, and _hotTrack holds the
 * column (X) and row (Y) of the cell under the pointer. Scroll handling builds _rangeEventArgs in
 * OnBeforeScroll, and OnAfterScroll passes that same object on.
 */
namespace C1.Win.FlexGrid
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Collections;
	using C1.Win.FlexGrid.Util;
	using C1.Win.FlexGrid.Util.BaseControls;
	using System.Reflection;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using C1.Util.Internal;
	using C1.Util.Localization;
	using C1.Win.CoditionalFormatting;
	using System.ComponentModel;

	/// <include file='Doc/C1FlexGridBase.doc.xml' path='doc/members[@name="C1FlexGridBase"]/C1FlexGridBase/*'  />
	public abstract partial class C1FlexGridBase : C1.Win.FlexGrid.Util.BaseControls.ScrollableControl, ICustomLocalizer, IFormattableView, ISupportInitialize
	{
		object _thisLock = new object();

		/// <summary>
		/// Column (X) and row (Y) of the hot-tracked cell; (-1, -1) means no cell is tracked.
		/// </summary>
		Point _hotTrack = new Point(-1, -1);

		int _lastScrollTrackPos = -1;
		string _groupHeaderFormat = "{name}: {value} ({count} items)";
		bool _shouldValidateEdit = true;
		RowDetailsVisibilityMode _rowDetailsVisibilityMode = RowDetailsVisibilityMode.Collapsed;
		bool _areRowDetailsFrozen = true;
		int _contextMenuColumnIndex = -1;
		static Point[] _ptCursor = new Point[3];

		/// <include file='Doc/C1FlexGridBase.doc.xml' path='doc/members[@name="C1FlexGridBase"]/C1FlexGridBase/*'  />
		protected C1FlexGridBase()
		{
		}

		/// <include file='Doc/C1FlexGridBase.doc.xml' path='doc/members[@name="AllowNodeCellCheck"]/AllowNodeCellCheck/*'  />
		[C1Description("AllowNodeCellCheck", "Determines whether the user is allowed to change the state of the checkbox in a grid node.")]
		[DefaultValue(true)]
		[C1Category("Behavior")]
		public bool AllowNodeCellCheck { get; set; } = true;

		internal ColumnContextMenuStrip ColumnContextMenuStrip { get; set; } = new ColumnContextMenuStrip();

		/// <summary>
		/// Repaints the hot-tracked cell only when something draws it differently under the
		/// pointer: a renderer that tracks the mouse, a themed header in the fixed area, or a
		/// header cell whose column has a filter.
		/// </summary>
		private void InvalidateHotTrack()
		{
			C1FlexGridRenderer renderer = GetRenderer();
			bool result = renderer != null && renderer.TracksMouse;

			if (!result)
			{
				// Themed headers only matter inside the fixed rows or fixed columns, so a hot cell
				// in the scrollable area skips this check.
				if (_hotTrack.X < this.Cols.Fixed || _hotTrack.Y < this.Rows.Fixed)
				{
					if ((_themedColHeaders && _hotTrack.Y < this.Rows.Fixed) ||
						(_themedRowHeaders && _hotTrack.X < this.Cols.Fixed))
					{
						result = true;
					}
				}
			}

			// _hotTrack.X is used as the column index here, so a fixed-row cell of a filtered
			// column is repainted to update its filter icon.
			if (!result && _hotTrack.Y < this.Rows.Fixed && _filterHandler.GetColumnFilter(_hotTrack.X) != null)
				result = true;

			if (result) {
				Invalidate(_hotTrack);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Resets the hot cell to (-1, -1) because the pointer is no longer over any cell.
			HotTrack = new Point(-1, -1);

			if (_cellLabelControl != null && _cellLabelControl.Visible)
				_cellLabelControl.Hide();
			// Clearing the cached arguments lets the first move after the pointer re-enters be
			// handled, even if it repeats the last position.
			_previousMouseMoveArgs = null;
			base.OnMouseLeave(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			// A move identical to the last processed one is dropped, so neither the mouse handler
			// nor the MouseMove event runs twice for the same button, click count, wheel delta and
			// position.
			if ((_previousMouseMoveArgs == null
				|| _previousMouseMoveArgs.Button != e.Button
				|| _previousMouseMoveArgs.Clicks != e.Clicks
				|| _previousMouseMoveArgs.Delta != e.Delta
				|| _previousMouseMoveArgs.Location != e.Location
				|| _previousMouseMoveArgs.X != e.X
				|| _previousMouseMoveArgs.Y != e.Y))
			{
				_mouseHandler.HandleMove(e);
				base.OnMouseMove(e);
				_previousMouseMoveArgs = e;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The buttons held at press time are kept for OnDoubleClick, which acts only when
			// exactly the left button was down.
			_buttons = Control.MouseButtons;
			BeforeMouseDownEventArgs args = new BeforeMouseDownEventArgs(e);
			OnBeforeMouseDown(args);

			// Cancelling clears _buttons, so a double click that follows this press skips its
			// left-button path as well.
			if (args.Cancel)
			{
				_buttons = MouseButtons.None;
				return;
			}

			if (_cellLabelControl != null)
				_cellLabelControl.Hide();

			// A pending edit must be finished first; if FinishEditing reports failure, the click
			// goes no further and the base MouseDown event is not raised.
			if (!FinishEditing())
				return;

			// A mouse press ends any keyboard incremental search that is in progress.
			if (_kbdHandler != null && _kbdHandler.IsSearching())
				_kbdHandler.ResetSearch();

			// A single left click tries to take focus; if the grid still is not focused
			// afterwards, the click is abandoned.
			if (e.Clicks == 1 && (e.Button & MouseButtons.Left) != 0)
			{
				if (!Focused)
					Focus();
				if (!Focused)
					return;
			}

			if (_mouseHandler != null)
				_mouseHandler.HandleDown(e);

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing the mouse clears the edit handler's validation-failed flag before the
			// mouse handler processes the release.
			if (_editHandler != null)
				_editHandler._validateFailed = false;
			if (_mouseHandler != null)
				_mouseHandler.HandleUp(e);
			base.OnMouseUp(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			// BeforeDoubleClick is raised only for a left-button double click, with a click count
			// of 2, and cancelling it clears _buttons.
			if (_buttons == MouseButtons.Left)
			{
				BeforeMouseDownEventArgs args = new BeforeMouseDownEventArgs(this, _buttons, 2);
				OnBeforeDoubleClick(args);

				if (args.Cancel)
				{
					_buttons = MouseButtons.None;
					return;
				}
			}

			if (_buttons == MouseButtons.Left)
			{
				// DoubleClick carries no position, so the current cursor position is converted to
				// client coordinates to build mouse arguments for the handler.
				Point p = PointToClient(Control.MousePosition);
				MouseEventArgs args = new MouseEventArgs(_buttons, 1, p.X, p.Y, 0);
				_mouseHandler.HandleDblClick(args);
			}

			base.OnDoubleClick(e);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateScrollSize();
		}

		internal override void OnBeforeScroll(System.ComponentModel.CancelEventArgs e)
		{
			// This flag cancels exactly one scroll and then clears itself, so the next scroll runs
			// normally.
			if (_keepMergedRangeScrollingPosition)
			{
				e.Cancel = true;
				_keepMergedRangeScrollingPosition = false;
				return;
			}
			CellRange before = _viewRange;
			// The target view range is computed from the position the scroll would reach, so
			// BeforeScroll handlers see the ranges before and after. OnAfterScroll reuses the same
			// _rangeEventArgs object.
			CellRange after = CalculateViewRangeFromScrollPosition(this.SupposedScrollPosition);
			_rangeEventArgs = new RangeEventArgs(before, after);

			OnBeforeScroll(_rangeEventArgs);

			e.Cancel = _rangeEventArgs.Cancel;
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnScroll(ScrollBars sb)
		{
			UpdateViewRange();

			if (Focused)
			{
				//We need actualize HotTracked cell at scroll and if the grid is focused
				var htInfo = this.HitTest();
				HotTrack = new Point(htInfo.Column, htInfo.Row);
			}
			// With UseScrollWindow and a watermark set, a horizontal scroll repaints the last row
			// when it is the bottom row and is a new-row or footer row, so the watermark is
			// redrawn over it.
			if ((sb == ScrollBars.Horizontal || sb == ScrollBars.Both) && UseScrollWindow && !string.IsNullOrEmpty(NewRowWatermark))
			{
				int newInd = this.Rows.Count - 1;
				if (newInd >= 0 && BottomRow == newInd && (Rows[newInd].IsNew || Rows[newInd].IsFooter))
					Invalidate(newInd, -1);
			}
		}

		internal override void OnAfterScroll(System.ComponentModel.CancelEventArgs e)
		{
			this.OnAfterScroll(_rangeEventArgs);
		}

		protected override void OnScrollTip(int newValue)
		{
			// The tip names the row that will sit at the top after the scroll. The pixel position
			// is the midpoint of the first scrollable row (after fixed and frozen rows) plus
			// newValue; for example, with Top 20, Bottom 40 and newValue 100, rows.GetItemAt(130)
			// is used. Rows of zero display height are then skipped, stopping at the last row.
			if (this.Rows.Count > this.Rows.Fixed)
			{
				int vt = this.Rows.Fixed + this.Rows.Frozen;
				if (vt >= this.Rows.Count) return;
				int pos = (this.Rows[vt].Top + this.Rows[vt].Bottom) / 2 + newValue;
				vt = this.Rows.GetItemAt(pos);
				while (vt < this.Rows.Count - 1 && this.Rows[vt].HeightDisplay == 0) vt++;
				ToolTipEventArgs e = new ToolTipEventArgs(vt, this.LeftCol, ScrollTipTextInternal);
				OnShowScrollTip(e);
				// A cancelled tip stores null; otherwise the tip keeps whatever text the handler
				// set.
				ScrollTipTextInternal = e.Cancel ? null : e.ToolTipText;
			}
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			if (!DesignMode)
			{
				_dropHandler.OnDragEnter(e);
			}

			base.OnDragEnter(e);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			if (!DesignMode)
			{
				_dropHandler.OnDragOver(e);
			}

			base.OnDragOver(e);
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			// Unlike enter and over, the drop handler is called even in design mode; only the base
			// DragDrop event depends on DesignMode.
			if (!DesignMode)
				base.OnDragDrop(e);
			_dropHandler.OnDragDrop(e);
		}

		internal void SetTempCursor(GridCursors cursor)
		{
			// to allow Cursor.Current to do that in grid editor
			if (DesignMode)
			{
				Cursor.Current = GetCursor(cursor);
				return;
			}

			// Restoring Default puts back the cursor saved by the first non-default request. Later
			// non-default requests never overwrite that saved cursor, so the original survives a
			// chain of temporary cursors.
			if (cursor == GridCursors.Default)
			{
				if (_saveCursor != null)
				{
					Cursor = _saveCursor;
					_saveCursor = null;
				}
				return;
			}
			if (_saveCursor == null)
				_saveCursor = Cursor;
			// C1FlexGrid allows more C1FlexGrid.GridCursors than Control.Cursors
			Cursor = GetCursor(cursor);
		}

		Cursor GetCursor(GridCursors cursor)
		{
			// The cursor table is built once, on first use, from embedded resources. A GridCursors
			// value that was not added here makes the dictionary indexer throw
			// KeyNotFoundException.
			if (_customCursors == null)
			{
				_customCursors = new Dictionary<GridCursors, Cursor>();
				_customCursors[GridCursors.Default] = Cursors.Default;
				_customCursors[GridCursors.OleDrag] = new Cursor(GridModel.GetResourceStream("OleDrag.cur"));
				_customCursors[GridCursors.FreezeCol] = new Cursor(GridModel.GetResourceStream("FreezeCol.cur"));
				_customCursors[GridCursors.FreezeRow] = new Cursor(GridModel.GetResourceStream("FreezeRow.cur"));
				_customCursors[GridCursors.ResizeCol] = new Cursor(GridModel.GetResourceStream("VSplit.cur"));
				_customCursors[GridCursors.ResizeRow] = new Cursor(GridModel.GetResourceStream("HSplit.cur"));
				_customCursors[GridCursors.SizeNS] = new Cursor(GridModel.GetResourceStream("SizeNS.cur"));
				_customCursors[GridCursors.SizeWE] = new Cursor(GridModel.GetResourceStream("SizeWE.cur"));
			}

			return _customCursors[cursor];
		}

		#region Renderer
		/// <include file='Doc/C1FlexGridBase.doc.xml' path='doc/members[@name="BeforeScrollTip"]/BeforeScrollTip/*'  />
		[Obsolete("Use the ShowScrollTip event instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public event RowColEventHandler BeforeScrollTip;
		/// <include file='Doc/C1FlexGridBase.doc.xml' path='doc/members[@name="OnBeforeScrollTip"]/OnBeforeScrollTip/*'  />
		[Obsolete("Use the ShowScrollTip event instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnBeforeScrollTip(RowColEventArgs e)
		{
			if (BeforeScrollTip != null)
				BeforeScrollTip(this, e);
		}

		/// <include file='Doc/C1FlexGridBase.doc.xml' path='doc/members[@name="Renderer"]/Renderer/*'  />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public C1FlexGridRenderer Renderer
		{
			get { return _userRenderer; }
			set
			{
				// Invalidates only when a different renderer is assigned; GetRenderer returns this
				// same field.
				if (_userRenderer != value)
				{
					_userRenderer = value;
					Invalidate();
				}
			}
		}

		/// <include file='Doc/C1FlexGridBase.doc.xml' path='doc/members[@name="GetRenderer"]/GetRenderer/*'  />
		public C1FlexGridRenderer GetRenderer()
		{
			return _userRenderer;
		}

		#endregion Renderer

		#region Clipboard

		[C1Description("NewRowWatermark", "Gets or sets a string that is displayed over the new row template.")]
		[C1Category("Data")]
		[DefaultValue(null)]
		public string NewRowWatermark
		{
			get { return _newRowWatermark; }
			set
			{
				// Repaints only when the watermark text actually changes.
				if (value != NewRowWatermark)
				{
					_newRowWatermark = value;
					Invalidate();
				}
			}
		}

		[C1Description("ClipboardCopyMode", "Gets or sets what parts of the grid are copied to the clipboard.")]
		[C1Category("Behavior")]
		[DefaultValue(ClipboardCopyModeEnum.DataOnly)]
		public ClipboardCopyModeEnum ClipboardCopyMode
		{
			get { return _clipboardCopyMode; }
			set { _clipboardCopyMode = value; }
		}

		public void Copy()
		{
			// When any rows are in the row selection, those rows are copied; otherwise the
			// selection handler's clip range is copied. Either way a CRLF is appended before the
			// text goes to the clipboard.
			string data = ((Rows != null)
					&& (Rows.Selected.Count > 0) ?
					_gridModel.GetClipSelRows(this.ClipboardCopyMode, true) :
					_gridModel.GetClipRange(SelHandler.GetClipRange(), this.ClipboardCopyMode, true, false)) + "\r\n";
			Clipboard.SetDataObject(data);
		}

		public void Cut()
		{
			this.Copy();
			// Cut is Copy followed by clearing the data in the current selection.
			Selection.ClearDataContent();
		}

		public void Paste()
		{
			IDataObject o = Clipboard.GetDataObject();
			// Only string data is pasted; any other clipboard content leaves the grid unchanged.
			if (o.GetDataPresent(typeof(string)))
			{
				string data = (string)o.GetData(typeof(string));
				// Strips one trailing CRLF, such as the one Copy appends.
				if (data.EndsWith("\r\n")) data = data.Substring(0, data.Length - 2);

				// The paste target runs from the cursor cell to the last row and column, and
				// SetClipRange returns the size of the block it wrote.
				CellRange range = GetCellRange(Row, Col, this.Rows.Count - 1, this.Cols.Count - 1);
			
				Size sz = SetClipRange(range, data, true, false, false, false);

				// The pasted block is selected, clipped to the grid: with Row 5, Col 2 and a size
				// 3 wide by 4 high, it selects rows 5 to 8 and columns 2 to 4. A zero size selects
				// only the cursor cell.
				int mr = Math.Min(this.Rows.Count - 1, Row + (sz.Height > 0 ? sz.Height - 1 : 0)),
					mc = Math.Min(this.Cols.Count - 1, Col + (sz.Width > 0 ? sz.Width - 1 : 0));
				// select the pasted range
				Select(Row, Col, mr, mc, false);
			}
		}

		#endregion Clipboard

		#region Filter

		[C1Description("AllowFiltering", "Gets or sets whether the user is allowed to filter the data.")]
		[DefaultValue(false)]
		[C1Category("Behavior")]
		public bool AllowFiltering
		{
			get { return _filterHandler.AllowFiltering; }
			set { _filterHandler.AllowFiltering = value; }
		}

		[C1Description("IgnoreDiacritics", "Gets or sets whether the filter should ignore diacritics (accents).")]
		[DefaultValue(false)]
		[C1Category("Behavior")]
		public bool IgnoreDiacritics
		{
			get { return _filterHandler.IgnoreDiacritics; }
			set { _filterHandler.IgnoreDiacritics = value; }
		}

		/// <summary>
		/// Starts as an empty element. The setter hands a new value to SetSearchDefinition only
		/// when it differs from the stored string, so assigning the same value does nothing.
		/// </summary>
		private string _searchDefinition = "<SearchDefinition />";

		[C1Description("SearchDefinition", "Represents an XML string containing the current search state.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[C1Category("Behavior")]
		public string SearchDefinition
		{
			get { return _searchDefinition; }
			set
			{
				if (value != _searchDefinition)
				{
					SetSearchDefinition(value);
				}
			}
		}

		[C1Description("FilterDefinition", "Gets or sets an XML string containing the current filter state.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[C1Category("Behavior")]
		public string FilterDefinition
		{
			get
			{
				return _filterHandler.GetFilterDefinition();
			}
			set
			{
				_filterHandler.SetFilterDefinition(value);
			}
		}

		/// <summary>
		/// When BeforeFilter is cancelled, no filtering happens and AfterFilter is not raised, but
		/// the grid is still invalidated. Filtering uses the current AllowFiltering and
		/// IgnoreDiacritics values.
		/// </summary>
		public void ApplyFilters()
		{
			CancelEventArgs ce = new CancelEventArgs();
			OnBeforeFilter(ce);
			if (!ce.Cancel)
			{
				_gridModel.ApplyFilters(this.AllowFiltering, this.IgnoreDiacritics);
				OnAfterFilter(EventArgs.Empty);
			}
			Invalidate();
		}

		public void EditFilter(int col)
		{
			// The column is scrolled into view, then a synthetic FilterIcon hit at row 0 is passed
			// to the filter handler, so the call is handled like a click on that column's filter
			// icon.
			ShowCell(-1, col);
			HitTestInfo ht = new HitTestInfo(0, 0, 0, col, HitTestTypeEnum.FilterIcon, false);
			_filterHandler.HandleClick(ht);
		}

		public void EditFilter(Column col)
		{
			EditFilter(col.Index);
		}

		public void ClearFilter(int col)
		{
			ClearFilter(this.Cols[col]);
		}

		public void ClearFilter(Column col)
		{
			// Every ClearFilter overload goes through ApplyFilters, so BeforeFilter can still
			// cancel the reapply after the column filters are reset.
			col.Filter.Reset();
			ApplyFilters();
		}

		public void ClearFilter()
		{
			foreach (Column c in this.Cols)
				c.Filter.Reset();
			ApplyFilters();
		}

		#endregion Filter

		#region Search

		/// <summary>
		/// If SearchApplying is not cancelled, the search definition string is stored (and read
		/// back by SearchDefinition), the model's criterion is kept for SearchCriterion,
		/// SearchApplied is raised and the grid repaints. A cancelled search leaves the previous
		/// definition and criterion in place.
		/// </summary>
		public void ApplySearch(string search, bool highlight, bool filter, bool onlyVisibleColumns, bool onlyVisibleRows)
		{
			SearchApplyingEventArgs args = new SearchApplyingEventArgs(search, highlight, filter, onlyVisibleColumns, onlyVisibleRows);
			OnSearchApplying(args);
			if (!args.Cancel)
			{
				_searchDefinition = GetSearchDefinition(search, highlight, filter, onlyVisibleColumns, onlyVisibleRows);
				_searchCriterion = _gridModel.ApplySearch(search, highlight, filter, onlyVisibleColumns, onlyVisibleRows);
				SearchAppliedEventArgs args2 = new SearchAppliedEventArgs(search, highlight, filter, onlyVisibleColumns, onlyVisibleRows);
				OnSearchApplied(args2);
				Invalidate();
			}
		}

		/// <summary>
		/// The shorter overloads default onlyVisibleRows and onlyVisibleColumns to false and
		/// highlight and filter to true.
		/// </summary>
		public void ApplySearch(string search, bool highlight, bool filter, bool onlyVisibleColumns)
		{
			ApplySearch(search, highlight, filter, onlyVisibleColumns, false);
		}
		public void ApplySearch(String search, bool highlight, bool filter)
		{
			ApplySearch(search, highlight, filter, false);
		}

		public void ApplySearch(string search)
		{
			ApplySearch(search, true, true);
		}

		internal SearchCriterion SearchCriterion { get { return _searchCriterion; } }
		#endregion

		#region ILocalizable

		[DefaultValue(Language.Default)]
		[C1Description("Language", "Gets or sets the language to use when localizing the column filters.")]
		[C1Category("Behavior")]
		public Language Language
		{
			get { return _language; }
			set
			{
				_language = value;
			}
		}

		#endregion ILocalizable

		#region Serialization

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DesignerActive
		{
			// The flag lives on the model, so every view that shares _gridModel sees the same
			// value.
			get { return _gridModel._designerActive; }
			set { _gridModel._designerActive = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShowHiddenColumns
		{
			get { return _gridModel.ShowHiddenColumns; }
			set { _gridModel.ShowHiddenColumns = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Control GetControl(C1FlexGridBase flex, string ctlName)
		{
			// grid editor may invoke it and sends any child control
			flex = flex._gridModel.View;

			// "(default)" always means no control. Otherwise the name is matched against
			// GetControls, and the designer's reference service is used as a fallback.
			if (ctlName == "(default)")
				return null;
			foreach (Control c in GetControls(flex))
				if (c.Name == ctlName)
					return c;
			if (flex.Site != null)
			{
				IReferenceService rs = (IReferenceService)flex.Site.GetService(typeof(IReferenceService));
				if (rs != null)
					return rs.GetReference(ctlName) as Control;
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static IList GetControls(C1FlexGridBase flex)
		{
			ArrayList list = new ArrayList();

			// grid editor may invoke it and sends any child control
			flex = flex._gridModel.View;

			// At design time with a reference service, every referenced component that passes
			// IsGridEditor is returned, and the parent walk below is skipped.
			if (flex.Site != null)
			{
				IReferenceService rs = (IReferenceService)flex.Site.GetService(typeof(IReferenceService));
				if (rs != null)
				{
					foreach (object o in rs.GetReferences())
					{
						if (IsGridEditor(o, list))
							list.Add(o);
					}
					return list;
				}
			}

			// Walks up to the nearest Form and keeps the last non-null Container met on the way.
			// Controls are gathered from the Form's tree if one is found, and otherwise from that
			// container.
			Control p = flex.Parent;
			IContainer container = flex.Container;
			while (p != null && !(p is Form))
			{
				if (p.Container != null)
					container = p.Container;
				p = p.Parent;
			}
			if (p != null)
				AddControls(p, list);
			else if (container != null)
				AddControls(container, list);
			return list;
		}

		/// <summary>
		/// Depth first: a control is added only if none of its descendants was added, so the
		/// innermost qualifying controls are preferred. Returns true if it or any descendant was
		/// added.
		/// </summary>
		private static bool AddControls(Control ctl, ArrayList list)
		{
			bool contained = false;
			if (ctl.Controls != null && ctl.Controls.Count > 0)
				foreach (Control c in ctl.Controls)
					contained |= AddControls(c, list);
			if (!contained && IsGridEditor(ctl, list))
			{
				list.Add(ctl);
				contained = true;
			}
			return contained;
		}

		private static void AddControls(IContainer container, ArrayList list)
		{
			ArrayList check = new ArrayList();
			AddControls(container, list, check);
		}

		private static void AddControls(IContainer container, ArrayList list, ArrayList check)
		{
			// The check list stops a container from being visited twice when controls refer back
			// to a container already scanned.
			if (check.Contains(container))
				return;
			check.Add(container);
			foreach (object o in container.Components)
			{
				Control c = o as Control;
				if (c != null)
				{
					// Unlike the Control overload, this path adds any named non-Form control
					// without calling IsGridEditor, and it skips duplicates.
					if (c.Name != null && c.Name.Length > 0 && !(c is Form) && !list.Contains(c))
					{
						list.Add(c);
					}
					if (c.Container != null)
					{
						AddControls(c.Container, list, check);
					}
				}
			}
		}

		/// <summary>
		/// Rejects non-controls, forms, grids, panels, tab controls and pages, group boxes, unnamed
		/// controls, controls already listed, and any control that contains a qualifying child.
		/// </summary>
		private static bool IsGridEditor(object obj, IList list)
		{
			Control c = obj as Control;
			if (c == null)
				return false;
			if ((c is Form) || (c is C1FlexGridBase))
				return false; // not grid editor
			if ((c is Panel) || (c is TabControl) || (c is TabPage) || (c is GroupBox))
				return false; // not grid editor
			if (list.Contains(c))
				return false;
			if (c.Name == null || c.Name.Length == 0)
				return false;
			foreach (Control ctl in c.Controls)
				if (IsGridEditor(ctl, list))
					return false;
			return true;
		}
		#endregion Serialization

		#region Conditional formatting

		[SmartAssembly.Attributes.DoNotObfuscate]
		[Obfuscation(Exclude = true)]
		internal void OnExpressionEditorCollectionChanged(object collection)
		{
			// The group and footer helpers are notified first. The main helper's reserved names
			// are rebuilt before it processes the collection: cleared, then filled with the other
			// two helpers' names only when a collection is given.
			_gridModel.GroupExpressionHelper.OnExpressionEditorCollectionChanged(collection);
			_gridModel.FootersExpressionHelper.OnExpressionEditorCollectionChanged(collection);
			_gridModel.ExpressionHelper.ReservedNames.Clear();
			if (collection != null)
			{
				_gridModel.ExpressionHelper.ReservedNames.Add(_gridModel.GroupExpressionHelper.Name);
				_gridModel.ExpressionHelper.ReservedNames.Add(_gridModel.FootersExpressionHelper.Name);
			}
			_gridModel.ExpressionHelper.OnExpressionEditorCollectionChanged(collection);
		}

		internal bool IsCellFormatting
		{
			get { return _itemFormatting != null; }
		}

		internal void OnCellFormatting(OwnerDrawCellEventArgs ode)
		{
			// Runs only when a formatting handler is attached and the rules allow this cell. The
			// item index is DataIndex plus the fixed row count (DataIndex 0 with 1 fixed row gives
			// item 1), and rows with a negative DataIndex are skipped.
			if (IsCellFormatting && _gridModel.RulesHelper.IsAllowFormatting(ode.Row, ode.Col))
			{
				int item = _gridModel._rows[ode.Row].DataIndex;
				if (item >= 0)
				{
					item += _gridModel._rows.Fixed;
					C1.Win.CoditionalFormatting.ItemFormattingEventArgs args = new C1.Win.CoditionalFormatting.ItemFormattingEventArgs(item, Cols[ode.Col].Name);
					_itemFormatting(this, args);
					_gridModel.RulesHelper.RenderStyle(ode, args);
				}
			}
		}

		/// <summary>
		/// Uses the same item computation as OnCellFormatting and returns the icon width, or 0 when
		/// formatting does not apply.
		/// </summary>
		internal int GetFormatIconWidth(int row, int col, Rectangle contentRect)
		{
			if (IsCellFormatting && _gridModel.RulesHelper.IsAllowFormatting(row, col))
			{
				int item = _gridModel._rows[row].DataIndex;
				if (item >= 0)
				{
					item += _gridModel._rows.Fixed;
					C1.Win.CoditionalFormatting.ItemFormattingEventArgs args = new C1.Win.CoditionalFormatting.ItemFormattingEventArgs(item, Cols[col].Name);
					_itemFormatting(this, args);
					return _gridModel.RulesHelper.GetFormatIconWidth(args, GetStyleDisplay(row, col), contentRect);
				}
			}
			return 0;
		}

		internal void OnDataChanged(System.ComponentModel.ListChangedEventArgs e)
		{
			if (_dataChanged != null)
				_dataChanged(this, e);
		}

		/// <summary>
		/// These explicit interface events store their handlers in private delegates;
		/// IsCellFormatting checks whether _itemFormatting has any handler.
		/// </summary>
		event EventHandler<C1.Win.CoditionalFormatting.ItemFormattingEventArgs> IFormattableView.ItemFormatting
		{
			add { _itemFormatting += value; }
			remove { _itemFormatting -= value; }
		}

		event System.ComponentModel.ListChangedEventHandler IFormattableView.DataChanged
		{
			add { _dataChanged += value; }
			remove { _dataChanged -= value; }
		}

		object IFormattableView.GetValue(int item, string field)
		{
			return _gridModel.RulesHelper.GetValue(item, field);
		}

		IEnumerable<string> IFormattableView.GetFieldNames()
		{
			return _gridModel.RulesHelper.GetFieldNames();
		}

		void IFormattableView.UpdateView()
		{
			Invalidate();
		}

		/// <summary>
		/// Counts all rows, fixed ones included, which matches item indices that are offset by
		/// Rows.Fixed.
		/// </summary>
		int IFormattableView.GetItemCount()
		{
			return Rows.Count;
		}

		#endregion Conditional formatting
	}
}
