using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using C1.Win.FlexGrid.Util;
using C1.Win.FlexGrid.Util.BaseControls;
using C1.Win.FlexGrid.Util.Themes;
using C1.Win.FlexGrid.Util.Collections;
using System.Xml.Serialization;
using System.Xml;
using C1.Win.FlexGrid.Util.Services;
using C1.Win.CoditionalFormatting;
using C1.XML;
using C1.Util.Localization;
using C1.Win.FlexGrid.Util.Serialization;
using C1.Win.FlexGrid.Printing;
using C1.Win.FlexGrid.Util.Serialization.DataContracts;
using C1.Win.FlexGrid.Util.Native.Excel;
using Xv = C1.Win.FlexGrid.Util.Encodings.C1XmlValidator;
using C1.Win.FlexGrid.Util.Native;
#if !FLEXGRID_EXPORT
using C1.Win.CalcEngine;
#endif

namespace C1.Win.FlexGrid
{
	#region C1FlexGridBase

	public abstract partial class C1FlexGridBase : C1.Win.FlexGrid.Util.BaseControls.ScrollableControl, C1.Util.Localization.ICustomLocalizer, IFormattableView, ISupportInitialize
	{
		/// <summary>
		/// Gets or sets the a value indicating whether the grid should 
		///  repaint itself in response to operations which cancel each other out.
		///  For example, moving a row and then moving it back to the same position.
		/// </summary>
		[C1Description("Redraw", "Gets or sets whether the grid should paint its contents.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[C1Category("Behavior")]
		public bool Redraw
		{
			get
			{
				return this.UpdateCount <= 0;
			}
			set
			{
				if (value)
				{
					while (UpdateCount > 0)
					{
						EndUpdate();
					}
				}
				else
				{
					while (UpdateCount <= 0)
					{
						BeginUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Suspends painting and updates to data bindings for the <see cref="Control"/>.
		/// </summary>
		public override void BeginUpdate()
		{
			base.BeginUpdate();
			if (_gridModel != null)
			{
				_gridModel.UpdateCount = UpdateCount;
			}
		}

		/// <summary>
		/// Resumes data binding and painting for the <see cref="Control"/>.
		/// </summary>
		public override void EndUpdate()
		{
			base.EndUpdate();
			// Cleanup styles if no other updates are pending
			if (UpdateCount <= 0)
			{
				UpdateFooters();
				UpdateScrollSize();
				UpdateViewRange();
				Styles.ClearUnused();
			}
			if (_gridModel != null)
			{
				_gridModel.UpdateCount = UpdateCount;
			}
		}

		/// <summary>
		/// Gets or sets whether the grid allows the OwnerDrawCell callback, and when.
		/// </summary>
		[C1Description("DrawMode", "Gets or sets whether the control should fire the OwnerDrawCell event.")]
		[DefaultValue(DrawModeEnum.Normal)]
		[C1Category("Behavior")]
		public DrawModeEnum DrawMode
		{
			get { return _drawMode; }
			set
			{
				if (_drawMode != value)
				{
					_drawMode = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the grid draws its contents 
		///  to an off-screen buffer before displaying it, to reduce flicker and repainting.
		/// </summary>
		[C1Description("DoubleBuffer", "Gets or sets whether the control should use an off-screen buffer when painting to reduce flicker.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool DoubleBuffer
		{
			get { return GetStyle(ControlStyles.OptimizedDoubleBuffer); }
			set
			{
				if (DoubleBuffer != value)
					SetStyle(ControlStyles.OptimizedDoubleBuffer, value);
			}
		}

		/// <summary>
		/// Gets or sets the two characters used to separate rows and columns in the <see cref="Clip"/> property.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string ClipSeparators
		{
			get { return _gridModel._clipSeparators; }
			set
			{
				if (value == null || value.Length != 2 || value[0] == value[1])
					throw new ArgumentException(RuntimeStrings.Errors.ClipSeparatorsMustBeDistinctChars);
				_gridModel._clipSeparators = value;
			}
		}

		/// <summary>
		/// Gets or sets a string containing the contents of the currently selected cells, or retrieves the contents of the cell that has the focus.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string Clip
		{
			get { return SelectionMode != SelectionModeEnum.ListBox ? _gridModel.GetClipRange(SelHandler.GetClipRange(), ClipboardCopyMode, false, true) : _gridModel.GetClipSelRows(ClipboardCopyMode, false); }
			set { SetClipRange(SelHandler.GetClipRange(), value, false, true, true, true); }
		}

		internal Size SetClipRange(CellRange rg, string s, bool sysSep, bool force, bool skipLastEmptyRow, bool throwInvalidCastException = true)
		{
			return _gridModel.SetClipRange(this, rg, s, sysSep, force, skipLastEmptyRow, throwInvalidCastException);
		}

		/// <summary>
		/// Removes the specified contents (data, format, or both) of all cells within the
		/// given cell range.  This method does not affect grid contents outside the range.
		/// </summary>
		/// <param name="clearFlags"><see cref="ClearFlags"/> that specifies what to clear.</param>
		/// <param name="rg">The <see cref="CellRange"/> to clear.</param>
		public void Clear(ClearFlags clearFlags, CellRange rg)
		{
			FinishEditing();

			if ((clearFlags & ClearFlags.Filter) != 0)
			{
				bool needApplyFilters = false;
				for (int c = rg.LeftCol; c <= rg.RightCol; ++c)
				{
					var cols = Cols;
					if (cols != null && -1 < c && c < cols.Count)
					{
						var colSetting = cols[c];
						if (colSetting != null)
						{
							var filter = colSetting.Filter;
							if (filter != null && filter.IsActive)
							{
								filter.Reset();
								needApplyFilters = true;
							}
						}
					}
				}
				if (needApplyFilters)
					ApplyFilters();
			}

			_gridModel.Clear(clearFlags, rg);
		}

		/// <summary>
		/// Removes the specified contents (data, format, or both) of all cells within the
		/// given cell range.  This method does not affect grid contents outside the range.
		/// </summary>
		/// <param name="clearFlags"><see cref="ClearFlags"/> that specifies what to clear.</param>
		/// <param name="topRow">The top row of the range to clear.</param>
		/// <param name="leftCol">The left column of the range to clear.</param>
		/// <param name="bottomRow">The bottom row of the range to clear.</param>
		/// <param name="rightCol">The right column of the range to clear.</param>
		public void Clear(ClearFlags clearFlags, int topRow, int leftCol, int bottomRow, int rightCol)
		{
			Clear(clearFlags, new CellRange(_gridModel, topRow, leftCol, bottomRow, rightCol));
		}

		/// <summary>
		/// Removes the specified contents (data, format, or both) of all cells within the
		/// given cell range.  This method does not affect grid contents outside the range.
		/// </summary>
		/// <param name="clearFlags"><see cref="ClearFlags"/> that specifies what to clear.</param>
		/// <param name="row">The row index of the range to clear.</param>
		/// <param name="col">The column index of the range to clear.</param>
		public void Clear(ClearFlags clearFlags, int row, int col)
		{
			Clear(clearFlags, new CellRange(_gridModel, row, col, row, col));
		}

		/// <summary>
		/// Removes the specified contents (data, format, or both) of all cells within the
		/// grid.
		/// </summary>
		/// <param name="clearFlags"><see cref="ClearFlags"/> that specifies what to clear.</param>
		public void Clear(ClearFlags clearFlags)
		{
			if (_gridModel != null)
			{
				Clear(clearFlags, new CellRange(_gridModel, 0, 0, Rows.Count - 1, Cols.Count - 1));
			}
		}

		/// <summary>
		/// Removes all the data, but not formatting, from the grid.
		/// </summary>
		public virtual void Clear()
		{
			Clear(ClearFlags.All);
		}

		/// <summary>
		/// Gets a <see cref="CellRange"/> object that represents a single cell.
		/// </summary>
		/// <param name="row">The index of a row within the grid.</param>
		/// <param name="col">The index of a column within the grid.</param>
		public CellRange GetCellRange(int row, int col)
		{
			return new CellRange(_gridModel, row, col);
		}

		/// <summary>
		/// Gets a <see cref="CellRange"/> object that represents a range of cells.
		/// </summary>
		/// <param name="topRow">The index of the top row.</param>
		/// <param name="leftCol">The index of the left column.</param>
		/// <param name="bottomRow">The index of the bottom row.</param>
		/// <param name="rightCol">The index of the right column.</param>
		public CellRange GetCellRange(int topRow, int leftCol, int bottomRow, int rightCol)
		{
			return new CellRange(_gridModel, topRow, leftCol, bottomRow, rightCol);
		}

		/// <summary>
		/// Returns an EMF image of the grid cells and contents.
		/// </summary>
		public Image CreateImage()
		{
			return CreateImage(0, 0, Rows.Count - 1, Cols.Count - 1);
		}

		/// <summary>
		/// Returns an EMF image of a range of cells.
		/// </summary>
		/// <param name="topRow">The top row of the range.</param>
		/// <param name="leftCol">The left column of the range.</param>
		/// <param name="bottomRow">The bottom row of the range.</param>
		/// <param name="rightCol">The right column of the range.</param>
		public Image CreateImage(int topRow, int leftCol, int bottomRow, int rightCol)
		{
			CellRange rg = new CellRange(_gridModel, topRow, leftCol, bottomRow, rightCol);
			return CreateImage(rg);
		}

		/// <summary>
		/// Returns an EMF image of the grid's cells and their contents.
		/// </summary>
		/// <param name="rg"><see cref="CellRange"/> to create the image.</param>
		public Image CreateImage(CellRange rg)
		{
			return CreateImage(rg, EmfType.EmfOnly);
		}



		/// <summary>
		/// Returns an EMF image of the cells and their contents.
		/// </summary>
		/// <param name="topRow">The top row of the range.</param>
		/// <param name="leftCol">The left column of the range.</param>
		/// <param name="bottomRow">The bottom row of the range.</param>
		/// <param name="rightCol">The right column of the range.</param>
		/// <param name="emfType">The type of metafile to create.</param>
		public Image CreateImage(int topRow, int leftCol, int bottomRow, int rightCol, EmfType emfType)
		{
			CellRange rg = new CellRange(_gridModel, topRow, leftCol, bottomRow, rightCol);
			return CreateImage(rg, emfType);
		}

		/// <summary>
		/// Returns an EMF image of the cells and their contents.
		/// </summary>
		/// <param name="rg"><see cref="CellRange"/> to create the image.</param>
		/// <param name="emfType">The type of metafile to create.</param>
		public Image CreateImage(CellRange rg, EmfType emfType)
		{
			Metafile metafile = null;
			try
			{
				BeginUpdate();

				// cache rows/cols visibility
				List<int> rowIndices = new List<int>();
				List<int> colIndices = new List<int>();
				
				// hide cols/rows virtually
				rg.Normalize();
				if (rg.r1 > 0 || rg.r2 < Rows.Count - 1)
				{
					for (int r = Rows.Fixed + Rows.Frozen; r <= rg.r2; r++)
					{
						if (Rows[r].Visible && !rg.ContainsRow(r))
						{
							Rows[r].Visible = false;
							rowIndices.Add(r);
						}
					}
				}
				if (rg.c1 > 0 || rg.c2 < Cols.Count - 1)
				{
					for (int c = Cols.Fixed + Cols.Frozen; c <= rg.c2; c++)
					{
						if (Cols[c].Visible && !rg.ContainsCol(c))
						{
							Cols[c].Visible = false;
							colIndices.Add(c);
						}
					}
				}

				// calculate grid range
				Rectangle rc = new Rectangle(0, 0, Cols[rg.c2].Right, Rows[rg.r2].Bottom);
				if (rc.Width == 0)
					rc.Width = 1;
				if (rc.Height == 0)
					rc.Height = 1;

				// create an EMF metafile/image, then restore cols/rows visibility
				using (Graphics g = CreateGraphics())
				{
					g.PageUnit = GraphicsUnit.Pixel;
					IntPtr hdc = g.GetHdc();
					metafile = new Metafile(hdc, rc, MetafileFrameUnit.Pixel, emfType);
					g.ReleaseHdc(hdc);
				}
				using (Graphics g = Graphics.FromImage(metafile))
				{
					// fill background beforehand:
					g.FillRectangle(Styles.Normal.BackColorBrush, rc);

					// ignore Normal and Empty styles
					SkipBrush = Styles.Normal.BackColorBrush;

					// draw cells
					rg.Normalize();
					for (int r = 0; r <= rg.r2; r++)
					{
						if (Rows[r].HeightDisplay > 0)
						{
							for (int c = 0; c <= rg.c2; c++)
							{
								DrawCellImage(g, r, c, rc);
							}
						}
					}

					// reset
					SkipBrush = null;

					// empty area - draw with border only
					CellStyle cs = Styles[CellStyleEnum.EmptyArea];
					if (cs.Border.Style != BorderStyleEnum.None)
					{
						cs._style.Render(g, rc, string.Empty, null, C1.Win.FlexGrid.Util.Styles.RenderFlags.Border);
						Rectangle rc2 = rc; rc2.Width = 1; cs._style.Render(g, rc2, string.Empty, null, C1.Win.FlexGrid.Util.Styles.RenderFlags.Border);
						rc2.X = rc.Right - 1; cs._style.Render(g, rc2, string.Empty, null, C1.Win.FlexGrid.Util.Styles.RenderFlags.Border);
						rc2 = rc; rc2.Height = 1; cs._style.Render(g, rc2, string.Empty, null, C1.Win.FlexGrid.Util.Styles.RenderFlags.Border);
					}
				}

				// force metafile copy
				if (metafile != null)
				{
					byte[] emfData = C1.Util.Win.Win32.GetMetafileData(metafile);
					metafile.Dispose();
					metafile = C1.Util.Win.Win32.ReadMetafileFromMemory(emfData);
				}
				foreach (int r in rowIndices)
					Rows[r].Visible = true;
				foreach (int c in colIndices)
					Cols[c].Visible = true;
			}
			finally
			{
				EndUpdate();
			}
			return metafile;
		}

		/// <summary>
		/// This method is used to render cells into a static image.
		/// To draw customized cells, override this method.
		/// </summary>
		/// <param name="g">The graphics object to draw on.</param>
		/// <param name="row">The row index.</param>
		/// <param name="col">The column index.</param>
		/// <param name="rcBounds">The range to render cells in.</param>
		protected internal virtual void DrawCellImage(Graphics g, int row, int col, Rectangle rcBounds)
		{
			// check valid range
			Rectangle rcCell = _gridModel.GetCellRect(row, col);
			rcCell.Intersect(rcBounds);
			if (rcCell.Width == 0 || rcCell.Height == 0)
				return;

			// handle rtl
			if (Rtl)
				rcCell.X = rcBounds.Width - rcCell.Width - rcCell.X;

			// get cell content to render
			Image img;
			CheckEnum chk;
			string s = GetDataDisplay(row, col, out img, out chk);
			C1.Win.FlexGrid.Util.Styles.Style style = GetStyleDisplay(row, col);

			int findLength = -1;
			string findValue = GetSearchDisplay(s, row, col, out findLength);

			// sparkline to draw
			Sparkline sparkline = null;
			if (Cols[col].ShowSparkline)
			{
				sparkline = Cols[col].Sparkline;
				sparkline.Data = GetData(row, col);
			}

			// draw the cell contents
			DrawCell(g, row, col, style, rcCell, s, findValue, findLength, img, chk, sparkline);
		}

		/// <summary>
		/// Gets or sets a reference to the cell editor that is currently active.
		/// </summary>
		/// <remarks>
		/// The editor control has the focus when the property returns a valid reference.
		/// In any other case the property returns null if there is no active editor, or the grid has the focus.</remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[C1Description("Editor", "Gets or sets a reference to the cell editor that is currently active.")]
		public Control Editor
		{
			get { return EditHandler.Editor; }
			set
			{
				if (!_onStartEdit)
					throw new ApplicationException(RuntimeStrings.Errors.EditorCannotBeSet);
				EditHandler.Editor = value;
			}
		}

		/// <summary>
		/// Gets or sets whether empty strings from editor should be interpreted as null values.
		/// </summary>
		[DefaultValue(false)]
		[C1Description("EmptyAsNull", "If True then empty strings from editor are interpreted as null values.")]
		public bool EmptyAsNull
		{
			get { return _emptyAsNull; }
			set
			{
				if (_emptyAsNull != value)
					_emptyAsNull = value;
			}
		}

		/// <summary>
		/// Gets or sets the items to list in the drop-down portion of the grid cell.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[C1Description("ComboList", "Gets or sets the list of items to be used by the drop-down editor.")]
		public string ComboList
		{
			get { return _gridModel._comboList; }
			set
			{
				_gridModel._comboList = value != null && value.Length > 0 ? value : null;
			}
		}

		/// <summary>
		/// Gets or sets the mask used to edit float and datetime values.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[C1Description("EditMask", "Gets or sets the input mask to use when editing cells.")]
		public string EditMask
		{
			get { return _gridModel._editMask; }
			set
			{
				_gridModel._editMask = value != null && value.Length > 0 ? value : null;
			}
		}

		/// <summary>
		/// Starts editing the specified cell.
		/// </summary>
		/// <param name="row">The index of the row containing the cell.</param>
		/// <param name="col">The index of the column containing the cell.</param>
		/// <param name="key">A character used to initialize the editor.</param>
		public virtual bool StartEditing(int row, int col, char key)
		{
			return StartEditing(row, col, key, true);
		}

		/// <summary>
		/// Starts editing the specified cell.
		/// </summary>
		/// <param name="row">The index of the row containing the cell.</param>
		/// <param name="col">The index of the column containing the cell.</param>
		public bool StartEditing(int row, int col)
		{
			return StartEditing(row, col, '\r', true);
		}

		/// <summary>
		/// Starts editing the current cell.
		/// </summary>
		public bool StartEditing()
		{
			return StartEditing(Row, Col, '\r', true);
		}

		/// <summary>
		/// Finishes any active editing session.
		/// </summary>
		public bool FinishEditing()
		{
			return FinishEditing(false);
		}

		/// <summary>
		/// Finishes or cancels the current editing session.
		/// </summary>
		/// <param name="cancel">A value indicating whether to cancel the current editing session.</param>
		public bool FinishEditing(bool cancel)
		{
			return (EditHandler == null) ? false : EditHandler.FinishEditing(cancel);
		}

		protected internal virtual bool StartEditing(int row, int col, char key, bool force)
		{
			return StartEditing(row, col, key, force, Point.Empty, false);
		}

		protected internal virtual bool StartEditing(int row, int col, Point ptMouse, bool dblClick)
		{
			return StartEditing(row, col, '\0', false, ptMouse, dblClick);
		}

		bool StartEditing(int row, int col, char key, bool force, Point ptMouse, bool dblClick)
		{
			C1FlexGrid grid = this as C1FlexGrid;
			CellRange rgMerged = new CellRange(_gridModel, -2, -2);

			if (grid != null)
				rgMerged = grid.GetMergedRange(row, col, false);

			if (!IsCellSelected(row, col) && !IsCellFixed(row, col) && !Selection.Intersects(rgMerged))
			{
				if (rgMerged.IsValid)
					Select(rgMerged);
				else
					Select(row, col);
			}
			return IsCellSelected(row, col) || IsCellFixed(row, col) || Selection.Intersects(rgMerged) ? EditHandler.StartEditing(row, col, key, force, ptMouse, dblClick) : false;
		}

		/// <summary>
		/// Gets the tree.
		/// </summary>
		[C1Description("Tree", "Controls the appearance of the grid tree (outline column).")]
		[C1Category("Layout")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridTree Tree
		{
			get
			{
				return _gridModel.Tree;
			}
		}



		/// <summary>Returns the list of top level (non-detail) nodes.</summary>
		[Browsable(false)]
		public Node[] Nodes
		{
			get
			{
				List<Node> rows = new List<Node>();
				foreach (Row row in Rows)
				{
					if (row.IsNode)
					{
						Node node = row.Node;
						if (node.Level == 0)
							rows.Add(node);
					}
				}
				return rows.ToArray();
			}
		}

		/// <summary>
		/// Gets or sets the column or table to display from the grid's data source.
		/// </summary>
		[DefaultValue("")]
		[C1Category("Data")]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design", typeof(UITypeEditor))]
		[C1Description("DataMember", "Gets or sets the specific list in a DataSource object that the grid should display.")]
		public string DataMember
		{
			get
			{
				return _gridModel.GetDataMember();
			}
			set
			{
				SetDataBinding(DataSource, value);
			}
		}

		/// <summary>
		/// Gets or sets the data source for the grid.
		/// </summary>
		[DefaultValue(null)]
		[C1Category("Data")]
		[AttributeProvider(typeof(System.ComponentModel.IListSource))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[C1Description("DataSource", "Gets or sets the data source for the grid.")]
		public object DataSource
		{
			get
			{
				return _gridModel.GetDataSource();
			}
			set
			{
				Styles.ClearUnused();

				// unbound?
				if (value is C1FlexGridBase || value is GridModel)
				{
					GridModel c = value is C1FlexGridBase ? ((C1FlexGridBase)value).GridModel : (GridModel)value;
					if (c == null)
						c = new GridModel(this, 50, 10, 1, 1); // default sizes

					// unhook events
					if (_gridModel != null)
						_gridModel.GridChanged -= OnGridChanged;

					// store
					_gridModel = c;

					// restore events
					if (_gridModel != null)
					{
						_gridModel.View = this;
						_gridModel.GridChanged += OnGridChanged;
					}
					// refresh display
					UpdateScrollSize();
					OnGridChanged(this, new GridChangedEventArgs(GridChangedTypeEnum.StyleChanged));
				}

				// data bound
				else
				{
					SetDataBinding(value, DataMember);
				}
			}
		}

		/// <summary>
		/// Gets a collection of <see cref="GroupDescription"/> objects that describes how items are grouped.
		/// </summary>
		[C1Description("GroupDescriptions", "Gets or sets a collection of GroupDescription objects that describes how items are grouped.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[C1Category("Data")]
		public IList<GroupDescription> GroupDescriptions
		{
			get { return _groups; }
			set
			{
				_groups = value;
				UpdateGroups();
			}
		}

		/// <summary>
		/// Gets the footers.
		/// </summary>
		[C1Description("Footers", "Gets the footers.")]
		[C1Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Footers Footers { get; private set; }

		private bool ShouldSerializeFooters()
		{
			return Footers.Descriptions.Count > 0 || Footers.Fixed;
		}

		/// <summary>
		/// Gets or sets the format string used to create group headers for each GroupDescription.
		/// </summary>
		[C1Description("GroupHeaderFormat", "Gets or sets the format string used to create group headers for each GroupDescription.")]
		[C1Category("Data")]
		[DefaultValue("{name}: {value} ({count} items)")]
		public string GroupHeaderFormat
		{
			get { return _groupHeaderFormat; }
			set
			{
				if (value != _groupHeaderFormat)
				{
					_groupHeaderFormat = value;
					UpdateGroups();
				}
			}
		}

		/// <summary>
		/// Gets or sets the string used to represent null and empty values in group headers and filter editor.
		/// </summary>
		[C1Description("NullEmptyString", "Gets or sets the string used to represent null/empty values in group headers and filter editors.")]
		[C1Category("Data")]
		[DefaultValue("(null);(empty)")]
		public string NullEmptyString
		{
			get { return string.Join(";", _gridModel._nullEmptyString); }
			set { _gridModel._nullEmptyString = value.Split(';'); }
		}

		/// <summary>
		/// Gets or sets a value that determines whether grouped columns should be hidden automatically.
		/// </summary>
		[C1Description("HideGroupedColumns", "Gets or sets a value that determines whether grouped columns should be hidden automatically.")]
		[C1Category("Data")]
		[DefaultValue(false)]
		public bool HideGroupedColumns
		{
			get { return _hideGroupedCols; }
			set
			{
				if (value != _hideGroupedCols)
				{
					_hideGroupedCols = value;
					UpdateGroups();
				}
			}
		}

		/// <summary>
		/// Occurs before the grid is grouped based on the value of the <see cref="GroupDescriptions"/> property.
		/// </summary>
		[C1Description("BeforeGroupUpdate", "Occurs before the grid is grouped based on the value of the GroupDescriptions property.")]
		public event CancelEventHandler BeforeGroupUpdate;

		/// <summary>
		/// Raises the <see cref="BeforeGroupUpdate"/> event.
		/// </summary>
		/// <param name="e">
		/// 	A <see cref="CancelEventArgs"/> object that contains the event data.
		/// </param>
		protected virtual void OnBeforeGroupUpdate(CancelEventArgs e)
		{
			if (BeforeGroupUpdate != null)
				BeforeGroupUpdate(this, e);
		}

		/// <summary>
		/// Occurs after the grid is grouped based on the value of the <see cref="GroupDescriptions"/> property.
		/// </summary>
		[C1Description("AfterGroupUpdate", "Occurs after the grid is grouped based on the value of the GroupDescriptions property.")]
		public event EventHandler AfterGroupUpdate;

		/// <summary>
		/// Raises the <see cref="AfterGroupUpdate"/> event.
		/// </summary>
		/// <param name="e">
		/// 	A <see cref="EventArgs"/> object that contains the event data.
		/// </param>
		protected virtual void OnAfterGroupUpdate(EventArgs e)
		{
			if (AfterGroupUpdate != null)
				AfterGroupUpdate(this, e);
		}

		internal void UpdateGroups()
		{
			if (!_updatingGroups && !_updatingFooters)
			{
				_updatingGroups = true;
				UpdateGroupsCore();
				_updatingGroups = false;
				UpdateFooters();
			}
		}

		internal void UpdateFooters()
		{
			if (UpdateCount > 0)
				return;
			_updatingFooters = true;
			ClearFooters();
			if (Footers.Descriptions.Count > 0)
			{
				foreach (var desc in Footers.Descriptions)
				{
					int index = _gridModel.InsertFooterRow(desc, desc.Caption, 1);
					int rowsCount = Rows.Count;
					if (0 <= index && index < rowsCount)
					{
						Row r = Rows[index];
						r.Height = desc.RowHeight;
						Footers.Rows.Add(r);
					}
				}
			}
			_updatingFooters = false;
		}

		internal void ClearFooters()
		{
			for (int i = 0; i < Footers.Rows.Count; ++i)
			{
				if (i < Footers.Descriptions.Count)
					Footers.Descriptions[i].RowHeight = Footers.Rows[i].Height;
				Rows.RemoveInternal(Footers.Rows[i], false);
			}
			Footers.Rows.Clear();
		}

		void UpdateGroupsCore()
		{
			if (_groupsOld != null || _groups != null)
			{
				ClearFooters();
				bool notEqual = !ReferenceEquals(_groups, _groupsOld);
				CancelEventArgs e = new CancelEventArgs();
				if (notEqual)
					OnBeforeGroupUpdate(e);
				if (e.Cancel)
					return;
				using (DeferUpdate())
				{
					var bl = GetBindingList() as IBindingListView;
					var cm = GetCurrencyManager();
					// clear old
					if (_groupsOld != null)
					{
						Subtotal(AggregateEnum.Clear);
						if (_groups == null && bl != null && bl.SupportsAdvancedSorting)
							bl.RemoveSort();
						if (_hideGroupedColsOld)
						{
							foreach (GroupDescription gr in _groupsOld)
								Cols[gr.PropertyName].Visible = true;
							Tree.Column = Cols.Fixed;
						}
						_groupsOld = null;
					}

					// insert new
					if (_groups != null)
					{
						// sort
						if (bl != null && bl.SupportsAdvancedSorting && cm != null)
						{
							var properties = cm.GetItemProperties();
							var sortList = new List<ListSortDescription>();
							foreach (var gr in _groups)
							{
								var sortProperty = properties.Find(gr.PropertyName, false);
								if (gr.SortDirection.HasValue && sortProperty != null)
								{
									var sortDescr = new ListSortDescription(sortProperty, gr.SortDirection.Value);
									sortList.Add(sortDescr);
								}
							}
							bl.ApplySort(new ListSortDescriptionCollection(sortList.ToArray()));
						}
						// sort unbound
						else if (!_gridModel.IsDataBound())
						{
							var comparer = new GroupDescriptionsComparer(this);
							Sort(comparer);

							// add sort glyphs
							var sortFlags = new List<SortFlags>();
							var sortCols = new List<int>();
							foreach (GroupDescription gr in GroupDescriptions)
							{
								Column col = Cols[gr.PropertyName];
								if (gr.SortDirection.HasValue && col != null)
								{
									sortFlags.Add(gr.SortDirection.Value == ListSortDirection.Ascending ? SortFlags.Ascending : SortFlags.Descending);
									sortCols.Add(col.Index);
								}
							}
							_gridModel.ShowSortAt(sortFlags, sortCols);
						}
						_hideGroupedColsOld = _hideGroupedCols;
						if (_hideGroupedCols)
						{
							foreach (GroupDescription gr in _groups)
							{
								if (gr.Group)
								{
									var col = Cols[gr.PropertyName];
									if (col == null)
										throw new ArgumentException("Property not found: " + gr.PropertyName);
									col.Visible = false;
								}
							}
						}
						// make sure the tree column is visible
						if (Tree.Style != TreeStyleFlags.None)
						{
							foreach (Column col in Cols)
							{
								if (col.Index >= Cols.Fixed && col.WidthDisplay > 0)
								{
									Tree.Column = col.Index;
									break;
								}
							}
						}
						// aggregate by groups
						int level = 0;
						foreach (GroupDescription gr in _groups)
						{
							if (gr.Group)
							{
								var col = Cols[gr.PropertyName];
								if (col == null)
									throw new ArgumentException("Property not found: " + gr.PropertyName);
								int colIndex = col.SafeIndex;
								Subtotal(AggregateEnum.None, level++, colIndex, colIndex, colIndex, _groupHeaderFormat, AggregateFlags.ExcludeHiddenRows);
							}
						}
						_groupsOld = _groups;
					}
				}
				if (notEqual)
					OnAfterGroupUpdate(e);
			}
		}

		private void UpdateRowDetails()
		{
			if (_rowDetailProvider != null)
			{
				int frozen = Rows.Frozen;
				int countRowsTmp = Rows.Count;
				Rows.SetCount(Rows.Fixed, false);
				if (_gridModel.IsDataBound())
					Rows.SetCount(Rows.Fixed + _gridModel._dataSource._currencyManager.Count, false);
				else
					Rows.SetCount(countRowsTmp, false);
				Rows.Frozen = frozen;
				if (_rowDetailsVisibilityMode == RowDetailsVisibilityMode.VisibleWhenSelected)
				{
					CellRange selection = Selection;
					for (int i = selection.TopRow; i <= selection.BottomRow; ++i)
					{
						Row row = Rows[i];
						var rowWithDetails = row as RowWithDetails;
						if (rowWithDetails == null)
						{
							var detailRow = row as DetailRow;
							if (detailRow != null)
								rowWithDetails = detailRow.Parent;
						}
						if (rowWithDetails != null)
							rowWithDetails.Collapsed = false;
					}
				}
			}
		}

		private void UpdateDetailControlsInViewRange(CellRange oldViewRange)
		{
			if (_rowDetailProvider != null)
			{
				RowCollection rows = Rows;
				if (!oldViewRange.Equals(_viewRange) && rows != null)
				{
					for (int i = Math.Max(oldViewRange.TopRow, rows.Fixed + rows.Frozen); i <= Math.Min(oldViewRange.BottomRow, rows.Count); ++i)
					{
						if (rows.Fixed <= i && i < rows.Count)
						{
							Row row = rows[i];
							if (row != null)
							{
								var detailRow = row as DetailRow;
								if (detailRow != null)
								{
									if (row.IsVisible)
									{
										if (_viewRange.ContainsRow(row.Index))
											detailRow.CreateControlIfNotExist();
										else if (!detailRow.ControlContainsFocus())
											detailRow.RemoveControlIfExist();
									}
									else
										detailRow.RemoveControlIfExist();
								}
							}
						}
					}
				}
				if (rows != null)
				{
					for (int i = Math.Max(_viewRange.TopRow, Rows.Fixed + Rows.Frozen); i <= Math.Min(_viewRange.BottomRow, Rows.Count); ++i)
					{
						if (rows.Fixed <= i && i < rows.Count)
						{
							Row row = rows[i];
							if (row != null)
							{
								var detailRow = row as DetailRow;
								if (detailRow != null && row.IsVisible)
									detailRow.CreateControlIfNotExist();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets an XML string containing the current grouping state.
		/// </summary>
		[C1Description("GroupDefinition", "Gets or sets an XML string containing the current grouping state.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[C1Category("Behavior")]
		public string GroupDefinition
		{
			get
			{
				return GetGroupDefinition();
			}
			set
			{
				SetGroupDefinition(value);
			}
		}

		private string GetGroupDefinition()
		{
			var sb = new StringBuilder();
			var settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			settings.NewLineHandling = NewLineHandling.Entitize;
			settings.OmitXmlDeclaration = true;
			using (XmlWriter xmlw = XmlWriter.Create(sb, settings))
			{
				IList<GroupDescription> _groups = GroupDescriptions;
				if (_groups != null)
				{
					xmlw.WriteStartElement("GroupDescriptions");
					foreach (GroupDescription gd in _groups)
					{
						xmlw.WriteStartElement("GroupDescription");
						string propertyName = gd.PropertyName;
						if (!string.IsNullOrEmpty(propertyName))
							xmlw.WriteAttributeString("PropertyName", propertyName);
						ListSortDirection? sortDirection = gd.SortDirection;
						if (sortDirection != null && sortDirection.HasValue)
							xmlw.WriteAttributeString("SortDirection", sortDirection.ToString());
						xmlw.WriteAttributeString("Group", gd.Group.ToString());
						xmlw.WriteEndElement();
					}
					xmlw.WriteEndElement();
				}
			}
			return sb.ToString();
		}

		private void SetGroupDefinition(string groupDef)
		{
			if (string.IsNullOrEmpty(groupDef))
			{
				GroupDescriptions = null;
				return;
			}
			XmlReader xmlr = XmlReader.Create(new StringReader(groupDef));
			var groupDescriptions = new List<GroupDescription>();
			while (xmlr.Read())
			{
				if (xmlr.NodeType == XmlNodeType.Element && xmlr.Name == "GroupDescription")
				{
					string propertyName = xmlr.GetAttribute("PropertyName");
					ListSortDirection? sortDirection = null;
					string sortDirectionStr = xmlr.GetAttribute("SortDirection");
					if (sortDirectionStr != null)
						sortDirection = (ListSortDirection)Enum.Parse(typeof(ListSortDirection), sortDirectionStr);
					bool group = true;
					string groupStr = xmlr.GetAttribute("Group");
					if (groupStr != null)
						group = !groupStr.ToLower().Equals("false");
					if (!string.IsNullOrEmpty(propertyName))
					{
						groupDescriptions.Add(new GroupDescription(propertyName, sortDirection, group));
					}
				}
			}
			if (groupDescriptions.Count > 0)
				GroupDescriptions = groupDescriptions;
			else
				GroupDefinition = null;
		}

		private IBindingList GetBindingList()
		{
			if (_gridModel._dataSource == null)
				return null;
			return _gridModel._dataSource._bindingList;
		}

		private CurrencyManager GetCurrencyManager()
		{
			if (_gridModel._dataSource == null)
				return null;
			return _gridModel._dataSource._currencyManager;
		}

		/// <summary>
		/// Sets the data binding with the specified DataSource and DataMember, after unbinding from current data.
		/// </summary>
		/// <param name="dataSource">The data source to bind to.</param>
		/// <param name="dataMember">The data member to bind to.</param>
		public void SetDataBinding(object dataSource, string dataMember)
		{
			SetDataBinding(dataSource, dataMember, false);
		}

		/// <summary>
		/// Sets the data binding with the specified DataSource and DataMember, after unbinding from current data.
		/// </summary>
		/// <param name="dataSource">The data source to bind to.</param>
		/// <param name="dataMember">The data member to bind to.</param>
		/// <param name="preserveLayout">
		/// If true, don't reset the layout (column widths etc)
		/// and make an attempt to preserve layout changes made by end user (column order, sort) 
		/// if possible
		/// </param>
		public void SetDataBinding(object dataSource, string dataMember, bool preserveLayout)
		{
			bool dataSourceChanged = dataSource != DataSource;
			bool dataMemberChanged = dataMember != DataMember;
			bool oldInitializing = _initializing;
			_initializing = preserveLayout;
			_gridModel.SetDataBinding(this, dataSource, dataMember);
			_initializing = oldInitializing;

			// raise events
			if (dataSourceChanged)
				OnDataSourceChanged(EventArgs.Empty);
			if (dataMemberChanged)
				OnDataMemberChanged(EventArgs.Empty);
			OnDataBindingComplete(EventArgs.Empty);
		}

		/// <summary>Gets or sets whether columns are automatically sized when data is loaded.</summary>
		[DefaultValue(false)]
		[C1Description("AutoResize", "Gets or sets whether column widths are automatically adjusted when data is loaded.")]
		[C1Category("Data")]
		public bool AutoResize
		{
			get { return _autoResize; }
			set { _autoResize = value; }
		}
	}
	#endregion
}
