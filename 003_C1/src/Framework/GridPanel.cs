using System;
using System.Drawing;

namespace C1.Framework
{
	/// <summary>
	/// Positions its child elements into rows and columns.
	///
	/// <para>The size of each row and column is governed by their corresponding
	/// row and column attributes, and the sizes of the cells in each. For example:</para>
	/// <code>
	/// grid.Columns.Add();									// add proportional column
	///
	/// grid.Rows.Add();									// add proportional row
	/// grid.Rows.Add();									// add proportional row
	///
	/// grid[0, 0].Element = new LabelElement("Name:");		// fit [0,0] cell to its contents
	/// grid[0, 1].Element = nameField;						// fit [0,1] cell to nameField based on its font
	/// grid[1, 0].Element = new LabelElement("Address:");	// fit [1,0] cell to its contents
	/// grid[1, 1].Element = addressField;					// fit [1,1] cell to addressField
	/// </code>
	/// </summary>
    public class GridPanel : BasePanel
    {
		/// <summary>
		/// Creates a new <c>GridPanel</c> with the specified style, rows and columns.
		/// </summary>
		/// <param name="style">The element style.</param>
		/// <param name="rows">The number of rows.</param>
		/// <param name="cols">The number of columns.</param>
		public GridPanel(Style style, int rows, int cols) : base()
        {
            Style = style;
			_rows = new GridRowCollection(this);
			_cols = new GridColumnCollection(this);
			for (int i = 0; i < rows; i++)
				_rows.Add();
			for (int i = 0; i < cols; i++)
				_cols.Add();
			// The rows collection is also the panel's Children, so each child element lives inside
			// a row and not directly in the panel.
			_children = _rows;
        }

		/// <summary>
		/// Creates a new <c>GridPanel</c> with the specified style.
		/// </summary>
		/// <param name="style">The element style.</param>
		public GridPanel(Style style) : this(style, 0, 0)
		{
		}

		/// <summary>
		/// Creates a new <c>GridPanel</c> with the specified rows and columns.
		/// </summary>
		/// <param name="rows">The number of rows.</param>
		/// <param name="columns">The number of columns.</param>
		public GridPanel(int rows, int columns) : this(null, rows, columns)
		{
		}

		/// <summary>
		/// Creates a new <c>GridPanel</c>.
		/// </summary>
		public GridPanel() : this(null, 0, 0)
		{
		}

		/// <summary>
		/// Returns a <see cref="GridCell"/> indexed to the specified grid cell.
		/// <para>The indexed cell is automatically created as needed.</para>
		/// </summary>
		public GridCell this[int row, int col]
		{
			// Reading a cell grows the grid. Any row or column index past the end adds rows or
			// columns, so a read-only lookup can change the layout.
			get
			{
				while (row >= Rows.Count)
					Rows.Add();
				while (col >= Columns.Count)
					Columns.Add();
				return new GridCell(this, row, col);
			}
		}

		/// <summary>Gets the collection of <see cref="GridRow"/> objects.</summary>
		public GridRowCollection Rows
        {
            get
            {
                return _rows;
            }
        }

		/// <summary>Gets the collection of <see cref="GridColumn"/> objects.</summary>
		public GridColumnCollection Columns
        {
            get
            {
                return _cols;
            }
        }

		/// <summary>
		/// Gets or sets the cell spacing value in pixels. Must be zero or positive.
		/// </summary>
		public int CellSpacing
        {
            get
            {
                return _cellSpacing;
            }
            set
            {
                if(value != _cellSpacing)
                {
                    _cellSpacing = value;
                    SetDirty();
                }
            }
        }
		
		/// <summary>
		/// Gets or sets the value indicating whether all columns with AutoWidth=true should
		/// have the same width.
		/// </summary>
		public bool UniformColumnWidths
		{
			get
			{
				return _uniformColumns;
			}
			set
			{
				if(value != _uniformColumns)
				{
					_uniformColumns = value;
					SetDirty();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the value indicating whether all rows with AutoHeight=true should
		/// have the same height.
		/// </summary>
		public bool UniformRowHeights
		{
			get
			{
				return _uniformRows;
			}
			set
			{
				if(value != _uniformRows)
				{
					_uniformRows = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Re-layout and update the layout size for the element if possible.
		/// This method is not supposed to change contents or style of the element.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object to fit the element in.</param>
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				bool rightToLeft = this.RightToLeft;

				// Widths must be settled before heights, because auto-height cells are laid out at
				// their column width. Positions come last.
				UpdateColumnWidths(g);
				UpdateRowHeights(g);

				UpdateRowColumnPositions();

				Rectangle r = ContentBounds;
				r.Size = Size.Empty;
				// Both width and height come from the last row's bounds, since every row was given
				// the full column width. Size is empty when there are no rows or columns.
				if (Rows.Count > 0)
					r.Height = Rows.Last.Bounds.Bottom - r.Y + CellSpacing;
				if (Columns.Count > 0 && Rows.Count > 0)
					r.Width = Rows.Last.Bounds.Right - r.X + CellSpacing;
				r = RenderStyle.Inflate(r);
				SetSize(r.Size);

				// Spans are worked out again on every layout, and _maxRowSpan is used by FindRow
				// during Render.
				bool hadSpans = _hasSpans;
				_hasSpans = false;
				_maxRowSpan = 1;

				for (int i = 0; i < Rows.Count; i++)
				{
					GridRow row = Rows[i];
					row.SpanHeight = -1;
					if (row.Visible)
					{
						for (int j = 0; j < row.Children.Count; j++)
						{
							Element elt = row.Children[j];
							GridColumn col = Columns[j];
							if (elt != null && col.Visible)
							{
								// Cells are placed in row coordinates: x comes from the column and
								// y is 0 within the row.
								elt.Location = new Point(col.Left, 0);

								Rectangle c = new Rectangle(col.Left, 0,
									col.Width, row.Height);

								// apply row span
								int rs = row.GetCellSpan(j, true);
								if (rs > 1)
								{
									// A span is clipped to the grid. Hidden rows or columns at its
									// far end are skipped back to the last visible one, assuming
									// the starting row or column is visible.
									int k = Math.Min(i + rs - 1, Rows.Count - 1);
									while (!Rows[k].Visible) k--;
									c.Height = Rows[k].Bounds.Bottom - row.Top;
									_hasSpans = true;
									_maxRowSpan = Math.Max(_maxRowSpan, rs);
									// Keeps the tallest spanning cell height, so GridRow.Render
									// can extend its clip below the row.
									row.SpanHeight = Math.Max(row.SpanHeight, c.Height);
								}

								// apply col span
								int cs = row.GetCellSpan(j, false);
								if (cs > 1)
								{
									int k = Math.Min(j + cs - 1, Columns.Count - 1);
									while (!Columns[k].Visible) k--;
									if (!rightToLeft)
									{
										c.Width = Columns[k].Bounds.Right - col.Left;
									}
									else
									{
										int x = Columns[k].Bounds.Left;
										c.Width = c.Right - x;
										c.X = x;
									}
									_hasSpans = true;
								}

								elt.SetBounds(g, c);
							}
						}
						row.SetDirty(false);
					}
				}

				bool hasSpans = _hasSpans;
				_hasSpans = hasSpans || hadSpans;
				HideSpannedOver();
				_hasSpans = hasSpans;
			}

			SetDirty(false);
		}

		/// <summary>
		/// Renders the element clipped to given bounds.
		/// For Rendering to work correctly, first layout the element with <see cref="Layout"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object to perform rendering on.</param>
		/// <param name="r">The bounds to fit the element in.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			if (r.Width <= 0 || r.Height <= 0 || !Visible || !g.IsVisible(r))
				return;
			if (IsDirty)
				Layout(g);
			RenderContent(g, r);
			if (!HasChildren)
				return;
			Rectangle ir = RenderStyle.Deflate(r);
			if (!g.IsVisible(ir))
				return;

			// get clipping bounds
			Rectangle clip = Rectangle.Ceiling(g.ClipBounds);

			// Starts at the first row near the top of the clip and stops once a row begins below
			// it. FindRow steps back far enough to include tall row spans.
			for (int index = FindRow(clip.Top - r.Y); index < Rows.Count; index++)
			{
				GridRow row = Rows[index];
				if (row.Visible)
				{
					Rectangle cbounds = row.Bounds;
					cbounds.Offset(r.Location);
					cbounds.Intersect(ir);
					if (cbounds.Top > clip.Bottom)
						break;
					row.Render(g, cbounds);
				}
			}
		}

		/// <summary>
		/// Creates a deep copy of the element.
		/// </summary>
		public override Element Clone()
		{
			GridPanel clone = (GridPanel)MemberwiseClone();
			// MemberwiseClone copies the references too, so the parent link is cleared and new row
			// and column collections are built, or the clone would share them.
			clone._parent = null;

			clone._rows = new GridRowCollection(clone);
			clone._children = clone._rows;
			foreach (GridRow row in Rows)
				clone._rows.Add(row.Clone());

			clone._cols = new GridColumnCollection(clone);
			foreach (GridColumn col in Columns)
				clone._cols.Add(col.Clone());
			return clone;
		}

		private Element GetElement(int rowIndex, int columnIndex)
		{
			GridRow row = Rows[rowIndex];
			return (columnIndex >= row.Children.Count) ? null : row.Children[columnIndex];
		}

		/// <summary>
		/// Every element is made visible first, then every element covered by a span, other than
		/// the one at the span's start, is hidden. This undoes spans that have been removed since
		/// the last layout.
		/// </summary>
		private void HideSpannedOver()
		{
			if (!_hasSpans)
				return;

			// clear spans
			for (int i = 0; i < Rows.Count; i++)
			{
				foreach (Element elt in Rows[i].Children)
				{
					if (elt != null)
						elt.Visible = true;
				}
			}

			for (int i = 0; i < Rows.Count; i++)
			{
				GridRow row = Rows[i];
				if (row.HasSpans)
				{
					for (int j = 0; j < Columns.Count; j++)
					{
						int rs = row.GetCellSpan(j, true);
						int cs = row.GetCellSpan(j, false);
						if (rs > 1 || cs > 1)
						{
							int i2 = Math.Min(i + rs - 1, Rows.Count - 1);
							int j2 = Math.Min(j + cs - 1, Columns.Count - 1);
							if (i2 > i || j2 > j)
							{
								for (int i3 = i; i3 <= i2; i3++)
								{
									ElementList list = Rows[i3].Children;
									for (int j3 = j; j3 <= j2 && j3 < list.Count; j3++)
									{
										if (i != i3 || j != j3)
										{
											Element elt = list[j3];
											if (elt != null)
												elt.Visible = false;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		private void UpdateColumnWidths(Graphics g)
		{
			// clear row widths
			foreach (GridRow row in Rows)
			{
				// Auto-size rows have their width reset, and UpdateRowColumnPositions sets it
				// again.
				if (row.Visible && row.AutoSize)
					row.Width = -1;
			}

			bool changed = false;
			for (int j = 0; j < Columns.Count; j++)
			{
				GridColumn col = Columns[j];
				if (col.Visible && col.AutoWidth)
				{
					int i;
					int width = 0;
					// determine max cell width for column j
					int minwidth = -1;
					for (i = 0; i < Rows.Count; i++)
					{
						// Uses the indexer, which adds rows and columns if they are missing. Here
						// i and j are always in range, so nothing grows.
						GridCell cell = this[i, j];
						Element elt = cell.Element;
						if (elt != null && elt.Visible)
						{
							if (elt.AutoWidth)
								elt.Layout(g);
							// A spanning element counts only its share for each column. For
							// example, a width of 300 over ColSpan 3 gives 100 per column.
							width = Math.Max(width, elt.Width / cell.ColSpan);
							if (elt is ParagraphElement)
								minwidth = Math.Max(minwidth, ((ParagraphElement)elt).MinWidth);
						}
					}
					col.SetWidth(width);

					// apply MinWidth
					col.MinWidth = Math.Max(minwidth, col.MinWidth);

					changed = true;
				}
			}

			if (changed)
			{
				if (UniformColumnWidths)
					ApplyAutoWidthUniform();
				else
					ApplyAutoWidth();
			}
		}

		private void ApplyAutoWidthUniform()
		{
			if (AutoWidth)
			{
				// find max column width
				int col_width = 0;
				foreach (GridColumn col in Columns)
				{
					if (col.Visible && col.AutoWidth && col.Width > col_width)
						col_width = col.Width;
				}

				// set to max width
				foreach (GridColumn col in Columns)
				{
					if (col.Visible && col.AutoWidth)
						col.Width = col_width;
				}
			}
			else
			{
				// count proportional columns
				int ncols = 0;
				foreach (GridColumn col in Columns)
				{
					if (col.Visible)
						ncols++;
				}

				// Space left for auto-width columns is the content width, minus spacing for n+1
				// gaps, minus the fixed columns, split evenly. Example: width 500, 3 visible
				// columns, spacing 5, one fixed column of 100: 500-20-100=380, split into 190
				// each.
				int cols = ncols;
				{
					int size = this.ContentBounds.Width;
					size -= (ncols + 1) * CellSpacing;
					foreach (GridColumn col in Columns)
					{
						if (col.Visible && !col.AutoWidth)
						{
							size -= col.Width;
							cols--;
						}
					}

					if (cols > 0)
					{
						size /= cols;
						foreach (GridColumn col in Columns)
						{
							if (col.Visible && col.AutoWidth)
								col.Width = size;
						}
					}
				}
			}
		}

		private void ApplyAutoWidth()
		{
			// count visible columns
			int ncols = 0;
			foreach (GridColumn col in Columns)
			{
				if (col.Visible)
					ncols++;
			}

			// count autowidth columns and determine sizes
			if (AutoWidth)
			{
				// find parent layout element, that is not auto sized
				Element elt;
				// Walks up the parents until one that is not auto-width is found. A
				// ScrollablePanel along the way counts as unlimited space, and elt becomes null.
				for (elt = Parent; elt != null; elt = elt.Parent)
				{
					if (elt is ScrollablePanel)
					{
						elt = null;
						break;
					} 
					
					if (!elt.AutoWidth)
						break;
				}
				// When there is no limit, w starts at -1 and goes negative, so the w > 0 check
				// below skips any shrinking.
				int w = (elt == null) ? -1 : elt.ContentBounds.Width;
				w -= (ncols + 1) * CellSpacing;
				w -= RenderStyle.Border.Width;
				// Assumes at least one visible column; with none, this divides by zero.
				int swidth = w / ncols;

				int autoWidth = 0;
				int width = 0;
				foreach (GridColumn col in Columns)
				{
					if (col.Visible)
					{
						// Only auto columns at least as wide as an even share are shrunk. Narrower
						// ones are treated as fixed.
						if (col.AutoWidth && col.Width >= swidth)
							autoWidth += col.Width;
						else
							width += col.Width;
					}
				}
				if (w > 0 && autoWidth > 0)
				{
					float ratio = (float)(w - width) / (float)autoWidth;
					// In auto-width mode, columns only shrink to fit and never grow.
					if (ratio < 1.0)
					{
						// apply ratio
						foreach (GridColumn col in Columns)
						{
							if (col.Visible && col.AutoWidth && col.Width >= swidth)
								col.SetWidth((int)Math.Round(col.Width * ratio));
						}
					}
				}
			}
			else
			{
				// determine proportional column unit
				int w = this.ContentBounds.Width;
				w -= (ncols + 1) * CellSpacing;

				int autoWidth = 0;
				int width = 0;
				foreach (GridColumn col in Columns)
				{
					if (col.Visible)
					{
						if (col.AutoWidth)
							autoWidth += col.Width;
						else
							width += col.Width;
					}
				}
				if (w > 0 && autoWidth > 0)
				{
					// Auto columns are scaled to fill the space the fixed columns leave. Example:
					// w=400, fixed total 100, auto total 150 gives a ratio of 2.0, so a 50 column
					// becomes 100.
					float ratio = (float)(w - width) / (float)autoWidth;
					foreach (GridColumn col in Columns)
					{
						if (col.Visible && col.AutoWidth)
						{
							int c = (int)Math.Round(col.Width * ratio);

							// apply MinWidth
							if (col.MinWidth >= 0 && col.MinWidth > c)
							{
								// When a column is raised to its MinWidth, the ratio is worked out
								// again for the columns after it, which can change their share.
								ratio = (float)(w - col.MinWidth + c - width) / (float)autoWidth;
								c = col.MinWidth;
							}

							col.SetWidth(c);
						}
					}
				}
			}
		}

		private void UpdateRowHeights(Graphics g)
		{
			bool changed = false;
			int CELLSPACING = this.CellSpacing;

			int[] rowHeights = new int[Rows.Count];
		    for (int i = 0; i < Rows.Count; i++)
		    {
                GridRow row = Rows[i];
			    if (row.Visible && row.AutoHeight)
			    {
                    for (int j = 0; j < Columns.Count; j++)
                    {
						GridCell cell = this[i, j];
                        Element elt = cell.Element;
                        // if element exists and is visible and corresponding column is visible
                        if (elt != null && elt.Visible && Columns[j].Visible)
                        {
                            int w = Columns[j].Width;
                            if (elt.AutoHeight && w > 0)
                            {
                                // include spanned columns width and spacing
                                for (int j2 = j + 1; j2 < j + cell.ColSpan && j2 < Columns.Count; j2++)
                                {
                                    if (Columns[j2].Visible)
                                    {
                                        w += CELLSPACING;
                                        w += Columns[j2].Width;
                                    }
                                }

                                // layout element using column width
                                bool autoWidth = elt.AutoWidth;
                                // The element is laid out at the cell width, then its width and
                                // AutoWidth flag are put back. Only the height it measured is
                                // kept.
                                int eltWidth = elt.Width;
                                elt.Width = w;
                                elt.Layout(g);
                                elt.Width = eltWidth;
                                elt.SetFlags(Element.ElementFlags.AutoWidth, autoWidth);
                            }

							// A row-spanning element adds an equal share of its height to each row
							// it covers, clipped at the last row. Example: height 90 with RowSpan
							// 3 gives 30 per row.
							for (int k = 0; k < cell.RowSpan && i + k < rowHeights.Length; k++)
							{
								// set row height
								int h = elt.Height / cell.RowSpan;
								rowHeights[i + k] = Math.Max(rowHeights[i + k], h);
							}
                        }
                    }
					row.SetHeight(rowHeights[i]);
					changed = true;
                }
			}

			if (changed)
			{
				if (UniformRowHeights)
					ApplyAutoHeightUniform();
				else
					ApplyAutoHeight();
			}
		}
		
		private void ApplyAutoHeightUniform()
		{
			if (AutoHeight)
			{
				// find max row height
				int row_height = 0;
				foreach (GridRow row in Rows)
				{
					if (row.Visible && row.AutoHeight && row.Height > row_height)
						row_height = row.Height;
				}
				
				// set to max height
				foreach (GridRow row in Rows)
				{
					if (row.Visible && row.AutoHeight)
						row.Height = row_height;
				}
			}
			else
			{
				// count proportional rows
				int nrows = 0;
				foreach (GridRow row in Rows)
				{
					if (row.Visible)
						nrows++;
				}

				int rows = nrows;
				{
					int size = this.ContentBounds.Height;
					size -= (nrows + 1) * CellSpacing;
					foreach (GridRow row in Rows)
					{
						if (row.Visible && !row.AutoHeight)
						{
							size -= row.Height;
							rows--;
						}
					}

					if (rows > 0)
					{
						size /= rows;
						foreach (GridRow row in Rows)
						{
							if (row.Visible && row.AutoHeight)
								row.Height = size;
						}
					}
				}
			}
		}

		private void ApplyAutoHeight()
		{
			if (!AutoHeight)
			{
				// determine proportional row unit
				Rectangle r = this.ContentBounds;
				int h = r.Height;
				int cell_spacing = this.CellSpacing;
				// Each hidden row gives back its spacing gap, so only visible rows count toward
				// the gaps.
				h -= (Rows.Count + 1) * cell_spacing;

				int autoHeight = 0;
				int height = 0;
				foreach (GridRow row in Rows)
				{
					if (row.Visible)
					{
						if (row.AutoHeight)
							autoHeight += row.Height;
						else
							height += row.Height;
					}
					else
						h += cell_spacing;
				}

				if (h > 0 && autoHeight > 0)
				{
					float ratio = (float)(h - height) / (float)autoHeight;
					foreach (GridRow row in Rows)
					{
						if (row.Visible && row.AutoHeight)
							row.SetHeight((int)Math.Round(row.Height * ratio));
					}
				}
			}
		}

		private void UpdateRowColumnPositions()
		{
			// columns
			int CELLSPACING = this.CellSpacing;
			Point p = Point.Empty;
			int width = 0;

			if (!RightToLeft)
			{
				foreach (GridColumn col in Columns)
				{
					p.X += CELLSPACING;
					if (col.Visible)
					{
						col.Location = p;
						p.X += col.Width;
					}
				}
				width = p.X + CELLSPACING;
			}
			else
			{
				// Right-to-left columns are laid out leftward from a large origin, then moved so
				// the leftmost edge sits at 0. Width is the total distance covered.
				p.X = 1000000;
				foreach (GridColumn col in Columns)
				{
					p.X -= CELLSPACING;
					if (col.Visible)
					{
						p.X -= col.Width;
						col.Location = p;
					}
				}
				p.X -= CELLSPACING;
				width = 1000000 - p.X;
				foreach (GridColumn col in Columns)
				{
					if (col.Visible)
						col.Left -= p.X;
				}
			}

			// rows
			p = ContentBounds.Location;
			foreach (GridRow row in Rows)
			{
				// Hidden rows still take a spacing gap but add no height.
				p.Y += CELLSPACING;
				row.Location = p;
				// Every row gets the full grid width, which Layout uses to size the panel.
				row.SetWidth(width);
				if (row.Visible)
					p.Offset(0, row.Height);
			}
		}

		/// <summary>
		/// Binary search for the last row whose Top is before y. It needs at least one row, because
		/// Render returns before this when there are no children. The result is moved back by
		/// _maxRowSpan so cells spanning down from earlier rows still render.
		/// </summary>
		private int FindRow(int y)
		{
			// peform a binary search
			int row1 = 0;
			int row2 = Rows.Count - 1;
			do
			{
				int midrow = (row1 + row2) / 2;
				if (Rows[midrow].Top < y)
					row1 = midrow;
				else
					row2 = midrow;
			}
			while ((row2 - row1) > 1);

			// shift back to catch row span items
			if (_maxRowSpan > 1)
			{
				row1 -= _maxRowSpan;
				if (row1 < 0)
					row1 = 0;
			}

			return row1;
		}

		[System.CLSCompliant(false)] protected GridRowCollection _rows;
		[System.CLSCompliant(false)] protected GridColumnCollection _cols;
		[System.CLSCompliant(false)] protected int _cellSpacing;
		[System.CLSCompliant(false)] protected int _maxRowSpan;
		[System.CLSCompliant(false)] protected bool _hasSpans;
		[System.CLSCompliant(false)] protected bool _uniformRows;
		[System.CLSCompliant(false)] protected bool _uniformColumns;
	}
}
