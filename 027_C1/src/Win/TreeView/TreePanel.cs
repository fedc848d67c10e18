/*
 * Lays out and paints a tree as a grid of rows and columns. Layout only does work while the panel
 * is dirty. It measures auto-width columns and then auto-height rows, assigns column and row
 * positions, sizes the panel, and places each row's cells and expand button, indenting the first
 * visible column by the row's level. Render first lays out if needed. It then uses a binary search
 * on row tops to find the rows that meet the clip, optionally draws connector lines, and paints
 * expand buttons and rows. Right-to-left mode mirrors column positions, expand buttons and lines.
 */
using System;
using System.Collections.Generic;
using C1.Framework;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace C1.Win.TreeView
{
	internal class TreePanel : BasePanel
	{
		/// <summary>
		/// Starting X for right-to-left placement. Columns are stacked leftwards from it and then
		/// shifted so that the leftmost column starts at 0.
		/// </summary>
		private const int WIDTH_NOT_SET = 1000000;
		/// <summary>
		/// These sizes are in logical pixels. The constructor scales them through HDPIService into
		/// the properties that layout uses.
		/// </summary>
		public const int CHECKBOX_SIZE = 13;
		public const int BUTTON_SIZE = 9;
		public const int CHECKBOX_MARGIN = 4;
		public const int BUTTON_MARGIN = 8;
		private TreeRowCollection _rows;
		private TreeColumnCollection _cols;

		public TreePanel()
		{
			_rows = new TreeRowCollection(this);
			_cols = new TreeColumnCollection(this);
			// The row collection also serves as the element's child list, so generic element code
			// walks the rows as children.
			_children = _rows;

			CheckBoxSize = HDPIService.Scale(CHECKBOX_SIZE);
			CheckBoxMargin = HDPIService.Scale(CHECKBOX_MARGIN);
			ButtonSize =  HDPIService.Scale(BUTTON_SIZE);
			ButtonMargin = HDPIService.Scale(BUTTON_MARGIN);
		}

		/// <summary>
		/// Gets level indent.
		/// </summary>
		public int LevelWidth
		{
			// One indentation step. With the unscaled values this is 8 + 9 = 17 pixels per level.
			get { return ButtonMargin + ButtonSize; }
		}

		/// <summary>
		/// Gets expand icon margin.
		/// </summary>
		public int ButtonMargin { get; private set; }

		/// <summary>
		/// Gets check box margin.
		/// </summary>
		public int CheckBoxMargin { get; private set; }

		/// <summary>
		/// Gets check box size.
		/// </summary>
		public virtual int CheckBoxSize { get; private set; }

		/// <summary>
		/// Gets expand icon size.
		/// </summary>
		public virtual int ButtonSize { get; private set; }

		public TreeRowCollection Rows
		{
			get { return _rows; }
		}

		public TreeColumnCollection Columns
		{
			get { return _cols; }
		}

		public virtual System.Drawing.Color LinesColor
		{
			get { return Color.Black; }
		}

		public virtual bool IsShowLines
		{
			get { return false; }
		}

		public virtual int LinesWidth
		{
			get { return 1; }
		}

		public virtual DashStyle LinesStyle
		{
			get { return DashStyle.Dot; }
		}

		/// <summary>
		/// Get index of current row.
		/// </summary>
		/// <returns>Index of row.</returns>
		public int GetFocusedRowIndex()
		{
			XView host = this.HostControl as XView;
			// Returns -1 when the host is not an XView or nothing has focus. Otherwise it walks up
			// from the focused element to its TreeRow.
			if (host != null && host.FocusedElement != null)
			{
				TreeRow row = (TreeRow)host.FocusedElement.GetParentOfType(typeof(TreeRow));
				return Rows.IndexOf(row);
			}
			return -1;
		}

		public override void Layout(Graphics g)
		{
			// A clean panel skips all work. SetDirty(false) at the end marks the layout as done.
			if (IsDirty)
			{
				bool isRightToLeft = RightToLeft;

				// The order matters: wrapped cell heights depend on the column widths just
				// computed, and positions depend on both widths and heights.
				UpdateColumnWidths( g);
				UpdateRowHeights( g);
				UpdateRowColumnPositions();

				// Resize element
				Rectangle r = ContentBounds;
				r.Size = Size.Empty;
				// The panel size runs from the content origin to the bottom and right of the last
				// visible row. With no visible row it stays empty before the style inflates it.
				Element lastElement = Rows.Cast<Element>().LastOrDefault(x =>x.IsVisible);


				if (Rows.Count > 0 && lastElement != null)
				{
					r.Height = lastElement.Bounds.Bottom - r.Y;
				}
				if (Columns.Count > 0 && lastElement != null)
				{
					r.Width = lastElement.Bounds.Right - r.X;
				}
				r = RenderStyle.Inflate(r);


				SetSize(r.Size);

				// Locate children
				int firstIndex = -1;
				// Cells are matched to columns by index. Cells beyond the column count, null cells
				// and cells in hidden columns are skipped.
				for (int i = 0; i < Rows.Count; ++i)
				{
					TreeRow row = Rows[i];
					if (row.Visible)
					{
						for (int j = 0; j < row.Children.Count; ++j)
						{
							if (Columns.Count > j)
							{
								Element element = row.Children[j];
								C1.Framework.GridColumn column = Columns[j];
								if (element!=null && column.Visible)
								{
									// firstIndex records the first visible column that has a cell.
									// That column carries the indentation and the expand button.
									if (firstIndex == -1)
									{
										firstIndex = j;
									}
									if (i!=0 && !isRightToLeft)
									{
										row.UpdateBounds(ContentBounds.Size);
									}
									element.Location = new Point(column.Left, 0);

									Rectangle elementBounds;
									// xOffset is the row's indentation for its level. The first
									// column loses that width, clamped at zero, so a column
									// narrower than the indent gets a zero-width cell.
									int xOffset = row.OffsetLevel();
									if (j == firstIndex)
									{
										if (column.Width - xOffset > 0)
										{
											elementBounds = new Rectangle(column.Left, 0, column.Width - xOffset, row.Height);
										}
										else
										{
											elementBounds = new Rectangle(column.Left, 0, 0, row.Height);
										}
										ExpandButtonElement expandButton = row.ExpandButton;
										if (expandButton != null)
										{
											// The button is parented to the panel rather than the
											// row, and Render paints it separately just before its
											// row.
											if (expandButton.Parent == null)
											{
												expandButton.SetParent(this);
											}
											// In left-to-right mode the button sits one LevelWidth
											// left of where the row starts. In right-to-left mode
											// it is placed from the panel's right edge by the
											// row's offset.
											Point point = isRightToLeft
												? new Point(this.Width - row.OffsetLevel(), row.Location.Y)
												: new Point(row.Location.X - LevelWidth, row.Location.Y);
											Rectangle rect = new Rectangle(point, new Size(LevelWidth, row.Height));
											// Forcing the button dirty makes it lay out again on
											// every pass before it receives its bounds.
											expandButton.SetDirty(true);
											expandButton.Layout(g);
											expandButton.SetBounds(g, rect);
										}
									}
									else
									{
										// Cell bounds are relative to the row, so column.Left is
										// shifted by the row's X. The first three branches trim
										// cells that would fall under the indentation or cross the
										// row or panel edge.
										if (!isRightToLeft && column.Left < xOffset)
										{
											elementBounds = new Rectangle(0, 0, column.Width - row.Location.X + column.Left, row.Height);
										}
										else if (isRightToLeft && row.Width - (column.Left + column.Width) <= 0)
										{
											elementBounds = new Rectangle(column.Left, 0, row.Width - column.Left, row.Height);
										}
										else if (isRightToLeft && this.Width - column.Left - column.Width < xOffset)
										{
											elementBounds = new Rectangle(column.Left - row.Location.X, 0, this.Width - xOffset - column.Left, row.Height);
										}

										else
										{
											elementBounds = new Rectangle(column.Left - row.Location.X, 0, column.Width, row.Height);
										}
									}
									element.SetBounds(g, elementBounds);
							
								}
							}
						}
						// Each visible row is marked clean once its cells are placed. Hidden rows
						// keep their flag.
						row.SetDirty(false);
					}
				}
				SetDirty(false);
			}
		}

		public override void Render(Graphics g, Rectangle r)
		{
			// Nothing is drawn for an empty, hidden or fully clipped area.
			if (r.Width <= 0 || r.Height <= 0 || !Visible || !g.IsVisible(r))
			{
				return;
			}

			if (IsDirty)
			{
				Layout(g);
			}

			// Rende content
			RenderContent(g, r);

			if (!HasChildren)
			{
				return;
			}

			// Render children
			Rectangle rc = RenderStyle.Deflate(r);
			if (!g.IsVisible(rc))
			{
				return;
			}

			Rectangle rcClip = Rectangle.Ceiling(g.ClipBounds);
			// FindRow works in panel coordinates, so the clip top is made relative to r. The loop
			// below then moves the start back to the previous visible row, if there is one.
			int firstIndex = FindRow(rcClip.Top - r.Y);

			for (int i = (firstIndex - 1); i >= 0; i--)
			{
				if (Rows[i].Visible)
				{
					firstIndex = i;
					break;
				}
			}

			int lastIndex = firstIndex;
			// Maps each row index to its screen rectangle clipped to the content area. It covers
			// the visible rows from firstIndex up to the first row that starts below the clip, and
			// both DrawLines and the paint loop read it.
			Dictionary<int, Rectangle> bounds = new Dictionary<int, Rectangle>();
			for (int i = firstIndex; i < Rows.Count; ++i)
			{
				TreeRow row = Rows[i];
				if (row.Visible)
				{
					Rectangle bound = row.Bounds;
					bound.Offset(r.Location);
					bound.Intersect(rc);
					bounds.Add(i, bound);

					if (bound.Top > rcClip.Bottom)
					{
						lastIndex = i;
						break;
					}
					lastIndex = i;
				}
			}

			// Lines need at least two rows and one column.
			if (IsShowLines && Rows.Count > 1 && Columns.Count > 0)
			{
				DrawLines(g, bounds, r, firstIndex, lastIndex);
			}

			for (int i = firstIndex; i < Rows.Count; ++i)
			{
				TreeRow row = Rows[i];
				if (row.Visible)
				{
					Rectangle bound = bounds[i];
					if (bound.Top > rcClip.Bottom)
					{
						break;
					}

					// Render expand button
					if (row.ExpandButton != null && row.ExpandButton.IsVisible)
					{
						// The button gets the same offset and clipping as its row, and it is
						// painted before the row.
						Rectangle rect = row.ExpandButton.Bounds;
						rect.Offset(r.Location);
						rect.Intersect(rc);
						row.ExpandButton.Render(g, rect);
					}

					// Render row
					row.Render(g, bound);
				}
			}
		}

		public override Element Clone()
		{
			// MemberwiseClone copies the fields only. The row and column collections are therefore
			// rebuilt with cloned items for the copy, and the parent is cleared so the copy stands
			// alone.
			TreePanel panel = (TreePanel)MemberwiseClone();
			panel._parent = null;

			panel._rows = new TreeRowCollection(panel);
			panel._children = panel._rows;

			foreach (TreeRow row in Rows)
			{
				panel._rows.Add(row.Clone());
			}

			panel._cols = new TreeColumnCollection(panel);
			foreach (C1.Framework.GridColumn column in Columns)
			{
				panel._cols.Add(column.Clone());
			}

			return panel;
		}

		/// <summary>
		/// Render lines.
		/// </summary>
		private void DrawLines(Graphics g, Dictionary<int, Rectangle> bounds, Rectangle r, int firstIndex, int lastIndex)
		{
			bool isRightToLeft = RightToLeft;
			Rectangle rc = RenderStyle.Deflate(r);
			// In right-to-left mode x values are shifted by the content area's left edge.
			// Left-to-right values add r.X directly instead.
			int locationX = isRightToLeft ? rc.X : 0;
			using (Pen pen = new Pen(this.LinesColor, LinesWidth))
			{
				pen.DashStyle = LinesStyle;
				// A Custom dash style has no pattern of its own, so a one-on, one-off pattern is
				// supplied.
				if (pen.DashStyle == DashStyle.Custom)
				{
					pen.DashPattern = new float[] { 1.0F, 1.0F, 1.0F, 1.0F };
				}
				firstIndex = (firstIndex == 0) ? 1 : firstIndex;

				// For each level these hold the open vertical line: where it starts, and the
				// lowest row it has reached so far.
				Dictionary<int, Point> startPoints = new Dictionary<int, Point>();
				Dictionary<int, Point> endPoints = new Dictionary<int, Point>();

				// When painting starts partway down the tree, a line is opened for each level
				// above the first row's level. This lets lines that come from rows above the clip
				// be extended.
				int level = Rows[firstIndex].Level;
				for (int i = 0; i < level; i++)
				{
					Rectangle headRect = GetBoundsOfRow(firstIndex, bounds, rc, r);
					if (isRightToLeft)
					{
						startPoints.Add(i, new Point(Rows[firstIndex].Width - GetXOffset(i), headRect.Height / 2));
						endPoints.Add(i, new Point(Rows[firstIndex].Width - GetXOffset(i), headRect.Height / 2));
					}
					else
					{
						startPoints.Add(i, new Point(GetXOffset(i) + r.X, headRect.Height / 2));
						endPoints.Add(i, new Point(GetXOffset(i) + r.X, headRect.Height / 2));
					}
				}

				level = 0;
				for (int i = firstIndex; i < Rows.Count; i++)
				{
					if (i > lastIndex && startPoints.Keys.Count == 0)
					{
						break;
					}
					TreeRow row = Rows[i];
					if (row.Visible)
					{
						Rectangle bound = GetBoundsOfRow(i, bounds, rc, r);
						// Moving back to a shallower level closes every deeper open line. A line
						// is drawn if its ends differ, and then it is removed.
						if (level > row.Level)
						{
							for (int j = level; j > row.Level; j--)
							{
								if (startPoints.ContainsKey(j))
								{
									if (!startPoints[j].Equals(endPoints[j]))
									{
										g.DrawLine(pen, startPoints[j].X + locationX, startPoints[j].Y, endPoints[j].X + locationX, endPoints[j].Y);
									}
								}
								startPoints.Remove(j);
								endPoints.Remove(j);
							}
						}

						level = row.Level;
						// Each row gets a horizontal stub, half a LevelWidth long, running from
						// its level's vertical line toward its content.
						if (isRightToLeft)
						{
							g.DrawLine(pen, bound.Width - 1 - GetXOffset(level) + locationX, bound.Y + bound.Height / 2, bound.Width - LevelWidth / 2 - GetXOffset(level) + locationX, bound.Y + bound.Height / 2);
						}
						else
						{
							g.DrawLine(pen, GetXOffset(level) + 1 + r.X, bound.Y + bound.Height / 2, GetXOffset(level) + LevelWidth / 2 + r.X, bound.Y + bound.Height / 2);
						}

						// A row at a level with an open line extends that line down to the row's
						// middle. Otherwise a new line opens, starting at the row's middle for
						// level 0 and at the row's top for deeper levels.
						if (startPoints.ContainsKey(level))
						{
							if (isRightToLeft)
							{
								endPoints[level] = new Point(bound.Width - GetXOffset(level), bound.Y + bound.Height / 2);
							}
							else
							{
								endPoints[level] = new Point(GetXOffset(level) + r.X, bound.Y + bound.Height / 2);
							}
						}
						else
						{
							// Past the last painted row no new lines open. The scan goes on only
							// to close lines that are still open, and stops once none remain.
							if (i <= lastIndex)
							{
								if (level == 0)
								{
									if (isRightToLeft)
									{
										startPoints.Add(level, new Point(bound.Width - GetXOffset(level), bound.Y + bound.Height / 2));
									}
									else
									{
										startPoints.Add(level, new Point(GetXOffset(level) + r.X, bound.Y + bound.Height / 2));
									}
								}
								else
								{
									if (isRightToLeft)
									{
										startPoints.Add(level, new Point(bound.Width - GetXOffset(level), bound.Y));
									}
									else
									{
										startPoints.Add(level, new Point(GetXOffset(level) + r.X, bound.Y));
									}

								}
								if (isRightToLeft)
								{
									endPoints.Add(level, new Point(bound.Width - GetXOffset(level), bound.Y + bound.Height / 2));
								}
								else
								{
									endPoints.Add(level, new Point(GetXOffset(level) + r.X, bound.Y + bound.Height / 2));
								}
							}
						}
					}
				}

				// Lines still open after the scan are drawn. A level-0 line whose start and end X
				// differ takes the end's X, so it stays vertical.
				foreach (int i in startPoints.Keys)
				{
					Point p1 = startPoints[i];
					if (startPoints[i].X != endPoints[i].X && i == 0)
					{
						p1.X = endPoints[i].X;
					}
					g.DrawLine(pen, p1.X + locationX, p1.Y, endPoints[i].X + locationX, endPoints[i].Y);
				}
			}
		}


		/// <summary>
		/// Get bounds of row.
		/// </summary>
		/// <param name="index">Index of cell.</param>
		/// <param name="bounds">All bounds witch we have.</param>
		/// <param name="rcClient">All our visible bounds.</param>
		/// <param name="r">Left-top point.</param>
		/// <returns>Bounds of row.</returns>
		private Rectangle GetBoundsOfRow(int index, Dictionary<int, Rectangle> bounds, Rectangle rcClient, Rectangle r)
		{
			// A row that is missing from bounds is computed the same way Render does it: offset by
			// r and clipped to the content area.
			if (!bounds.ContainsKey(index))
			{
				Rectangle buffer = Rows[index].Bounds;
				buffer.Offset(r.Location);
				buffer.Intersect(rcClient);
				return buffer;
			}
			return bounds[index];
		}

		/// <summary>
		/// Get x-axis offsets of cell on certain level.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <returns>Pixels.</returns>
		private int GetXOffset(int level)
		{
			// Center of a level's indent. With a LevelWidth of 17, level 2 gives 17 * 2 + 8 = 42.
			return LevelWidth * level + LevelWidth / 2;
		}

		private void UpdateColumnWidths( Graphics g)
		{
			// Set width as -1 for auto width
			foreach (TreeRow row in Rows)
			{
				if (row.Visible)
				{
					if(row.AutoSize)
						row.Width = -1;
				}
			}

			// Update widths
			bool changed = false;
			for (int c = 0; c < Columns.Count; ++c)
			{
				C1.Framework.GridColumn column = Columns[c];
				if (column.Visible && column.AutoWidth)
				{
					int width = 0;
					// An auto-width column takes the width of its widest visible cell. The first
					// column also reserves the indent plus one LevelWidth for the button, so a
					// 40-pixel cell at level 2 needs 40 + 3 * 17 = 91.
					for (int r = 0; r < Rows.Count; ++r)
					{
						TreeRow row = Rows[r];
						// Every row must have at least as many children as there are columns,
						// because cells are indexed directly by column.
						Element element = row.Children[c];
						if (element!=null && element.Visible)
						{
							if (element.AutoWidth)
							{
								element.Layout(g);
							}
							if (c == 0)
							{
								width = Math.Max(width, element.Width + (row.Level + 1) * LevelWidth);
							}
							else
							{
								width = Math.Max(width, element.Width);
							}
						}
					}

					column.SetWidth(width);
					changed = true;
				}
			}

			// Fitting to the container runs only if at least one column was measured.
			if (changed)
			{
				// Handle panel's AutoWidth
				ApplyAutoWidth();
			}
		}

		private void ApplyAutoWidth()
		{
			int visible = 0;
			foreach (C1.Framework.GridColumn c in Columns)
			{
				if (c.Visible)
				{
					++visible;
				}
			}

			if (AutoWidth)
			{
				// When the panel sizes itself, the width to fit comes from the nearest ancestor
				// that is not auto-width. Reaching a ScrollablePanel leaves no limit (-1), and the
				// shrink below is then skipped.
				Element parent = Parent;
				while (parent != null)
				{
					if (parent is ScrollablePanel)
					{
						parent = null;
						break;
					}
					else if (!parent.AutoWidth)
					{
						break;
					}
					parent = parent.Parent;
				}
				// One pixel for each of the visible + 1 gaps, plus the border width, is subtracted
				// from the space.
				int containerSize = (parent == null) ? -1 : parent.ContentBounds.Width;
				containerSize -= (visible + 1);
				containerSize -= RenderStyle.Border.Width;

				// Only auto-width columns at least as wide as the average share are shrunk, and
				// only when they overflow (scale below 1). For example, 300 pixels of space, a
				// 100-pixel fixed column and two 150-pixel columns give a scale of 200/300, so
				// each of the two becomes 100.
				int avgSize = containerSize / visible;
				int autoWidthColumns = 0;
				int fixWidthColumns = 0;
				foreach (C1.Framework.GridColumn c in Columns)
				{
					if (c.Visible)
					{
						if (c.AutoWidth && c.Width >= avgSize)
						{
							autoWidthColumns += c.Width;
						}
						else
						{
							fixWidthColumns += c.Width;
						}
					}
				}

				if (containerSize > 0 && autoWidthColumns > 0)
				{
					float scale = (float)(containerSize - fixWidthColumns) / (float)autoWidthColumns;
					if (scale < 1.0)
					{
						foreach (C1.Framework.GridColumn c in Columns)
						{
							if (c.Visible && c.AutoWidth && c.Width >= avgSize)
							{
								c.SetWidth((int)Math.Round((double)(c.Width * scale)));
							}
						}
					}
				}
			}
			else
			{
				// A panel that does not size itself fills its own content width. Auto-width
				// columns are scaled up or down so together they take what the fixed columns
				// leave.
				int containerSize = ContentBounds.Width;
				containerSize -= (visible + 1);
				int autoWidthColumns = 0;
				int fixWidthColumns = 0;
				foreach (C1.Framework.GridColumn c in Columns)
				{
					if (c.Visible)
					{
						if (c.AutoWidth)
						{
							autoWidthColumns += c.Width;
						}
						else
						{
							fixWidthColumns += c.Width;
						}
					}
				}
				if (containerSize > 0 && autoWidthColumns > 0)
				{
					float scale = (float)(containerSize - fixWidthColumns) / (float)autoWidthColumns;
					foreach (C1.Framework.GridColumn c in Columns)
					{
						if (c.Visible && c.AutoWidth)
						{
							c.SetWidth((int)Math.Round((double)(c.Width * scale)));
						}
					}
				}
			}
		}

		private void UpdateRowHeights(Graphics g)
		{
			bool changed = false;
			for (int r = 0; r < Rows.Count; ++r)
			{
				TreeRow row = Rows[r];
				if (row.Visible && row.AutoHeight)
				{
					int height = 0;
					// A row is never shorter than the expand button.
					height = ButtonSize;

					for (int c = 0; c < Columns.Count; ++c)
					{
						Element element = row.Children[c];
						if (element != null && element.Visible && Columns[c].Visible)
						{
							int width = Columns[c].Width;
							// In left-to-right mode the first column's usable width leaves out the
							// row's indentation.
							if (c == 0 && !RightToLeft)
							{
								width -= row.OffsetLevel();
							}

							if (element.AutoHeight && width > 0)
							{
								for (int tmp = c + 1; tmp < c && tmp < Columns.Count; tmp++)
								{
									if (Columns[tmp].Visible)
									{
										width += Columns[tmp].Width;
									}
								}

								// Prevent size affecting
								bool autoWidth = element.AutoWidth;
								int w = element.Width;

								// The cell is laid out at the column width to find its wrapped
								// height. Its width and AutoWidth flag are then restored, so
								// measuring does not resize it.
								element.Width = width;
								element.Layout(g);

								element.Width = w;
								element.SetFlags(Element.ElementFlags.AutoWidth, autoWidth);
							}
							height = Math.Max(height, element.Height);
						}
					}

					row.SetHeight(height);
					changed = true;
				}
			}
			if (changed)
			{
				// Handle panel's AutoHeight
				ApplyAutoHeight();
			}
		}

		private void ApplyAutoHeight()
		{
			// Only a fixed-height panel redistributes heights. Auto-height rows are scaled to fill
			// the content height minus one pixel for each row plus one.
			if (!AutoHeight)
			{
				Rectangle r = ContentBounds;
				int available = r.Height;

				// Node gaps
				available -= (Rows.Count + 1);
				int autoHeightTotal = 0;
				int autoHeightUsed = 0;
				foreach (C1.Framework.GridRow row in Rows)
				{
					if (row.Visible)
					{
						if (row.AutoHeight)
						{
							autoHeightTotal += row.Height;
						}
						else
						{
							autoHeightUsed += row.Height;
						}
					}
				}
				if (available > 0 && autoHeightTotal > 0)
				{
					// For example, 200 available pixels, 50 in fixed rows and 100 in auto rows
					// give a scale of 1.5, so a 20-pixel auto row becomes 30.
					float scale = (float)(available - autoHeightUsed) / (float)autoHeightTotal;
					foreach (C1.Framework.GridRow row in Rows)
					{
						if (row.Visible && row.AutoHeight)
						{
							row.SetHeight((int)Math.Round((double)(row.Height * scale)));
						}
					}
				}
			}
		}

		private void UpdateRowColumnPositions()
		{
			Point p = Point.Empty;
			int width = 0;
			// Left-to-right columns are placed side by side from x = 0, and their total becomes
			// every row's width.
			if (!RightToLeft)
			{
				foreach (C1.Framework.GridColumn column in Columns)
				{
					if (column.Visible)
					{
						column.Location = p;
						p.X += column.Width;
					}
				}
				width = p.X;
			}
			else
			{
				// Right-to-left columns are stacked leftwards from WIDTH_NOT_SET and then shifted
				// by the final X. The first column ends up rightmost, so widths 100 and 50 give
				// lefts 50 and 0.
				p.X = WIDTH_NOT_SET;
				

				foreach (C1.Framework.GridColumn column in Columns)
				{
					if (column.Visible)
					{
						p.X -= column.Width;
						column.Location = p;
					}
				}
				width = WIDTH_NOT_SET - p.X;
				foreach (C1.Framework.GridColumn column in Columns)
				{
					if (column.Visible)
					{
						column.Left -= p.X;
					}
				}
			}
			
			

			// Rows stack downward from the content origin. A hidden row gets the position of the
			// next row but adds no height.
			p = ContentBounds.Location;
			foreach (TreeRow row in Rows)
			{
				row.Location = p;
				row.SetWidth(width);
				if (row.Visible)
				{
					p.Offset(0, row.Height);
				}
			}
		}

		/// <summary>
		/// Find row, using binary search.
		/// </summary>
		/// <param name="y">The y-coordinate of a mouse click, in pixels.</param>
		/// <returns>Index of row.</returns>
		private int FindRow(int y)
		{
			// Halves the range by comparing row tops with y and returns the lower bound, which is
			// 0 when y is at or above the first row's top. Rows must be in top-to-bottom order,
			// which UpdateRowColumnPositions gives them.
			int min = 0;
			int max = Rows.Count - 1;
			do
			{
				int middle = (min + max) / 2;
				if (Rows[middle].Top < y)
				{
					min = middle;
				}
				else
				{
					max = middle;
				}
			} while (max - min > 1);
			return min;
		}
	}
}
