/*
 * Turns scroll-bar commands into positions aligned on row and column edges, raises per-row
 * validation around the control's own validation, and saves and restores search settings as a
 * one-element XML string. It also finds the cell under a point, computes display and editor
 * rectangles for cells, moves the selection for navigation keys, sorts on a header click and
 * tracks the range of cells in view. UpdateScrollSize sets the scroll extent from the last row and
 * column and then calls UpdateViewRange. UpdateViewRange rebuilds _viewRange through
 * CalculateViewRangeFromScrollPosition, then repositions the editor and detail controls.
 * MoveSelection relies on GetNextPage and GetPreviousPage for paging and hands the new range to
 * the selection handler. The thumb-drag state in _lastScrollTrackPos is kept between scroll
 * messages and cleared when scrolling ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using C1.Util.Localization;
using C1.Win.FlexGrid.Resizing;
using C1.Win.FlexGrid.Util;
using C1.Win.FlexGrid.Util.BaseControls;
using C1.Win.FlexGrid.Util.Styles;
using C1.Util.Win;
using C1.Win.FlexGrid.Util.Imaging;
using C1.Util.Internal;
using C1.Win.FlexGrid.Util.NativeControls;
using C1.Win.FlexGrid.Util.NSControls;

using C1.Win.CoditionalFormatting;
using C1.Win.FlexGrid.Editor;
using C1.Win.FlexGrid.Classic;
using Uia = System.Windows.Automation;
using C1.Win.FlexGrid.Util.UI;


namespace C1.Win.FlexGrid
{
	/// <summary>
	/// Represents the base class for grid controls.
	/// </summary>
	public abstract partial class C1FlexGridBase : C1.Win.FlexGrid.Util.BaseControls.ScrollableControl, ICustomLocalizer, IFormattableView, ISupportInitialize
	{
		#region Internal Properties and Methods

		/// <summary>
		/// The height is the font height plus the top and bottom margins plus 4 pixels; for
		/// example, a font height of 15 with margins of 2 and 2 gives 23. If either argument is
		/// null, the current displayed default row height is returned.
		/// </summary>
		internal int CalculateDefaultRowSize(Font font, System.Drawing.Printing.Margins margins)
		{
			if (font == null || margins == null)
				return Rows.DefaultSizeDisplay;
			return font.Height + margins.Top + margins.Bottom + 4;
		}
		/// <summary>
		/// Columns default to five times the row size, so a size of 20 gives 100-pixel columns.
		/// Only collections whose DefaultSize is -1 take the new value, and the scroll extent is
		/// recomputed only when something actually changed.
		/// </summary>
		private void SetDefaultSizes(int size)
		{
			bool change = false;
			int cs = 5 * size;
			if (Cols.DefaultSize == -1 && Cols.DefaultSizeDisplay != cs)
			{
				Cols.DefaultSizeDisplay = cs;
				change = true;
			}
			if (Rows.DefaultSize == -1 && Rows.DefaultSizeDisplay != size)
			{
				Rows.DefaultSizeDisplay = size;
				change = true;
			}
			if (change)
				UpdateScrollSize();
		}

		/// <summary>
		/// The scale factor is the style's font size over the control's DefaultFont size. For
		/// example, 12pt over 9pt gives 1.333, so a 16x16 image becomes 21x21 because
		/// Convert.ToInt32 rounds 21.33 down. With no style or no font, the image comes back
		/// unchanged.
		/// </summary>
		private Image ScaleImage(Image img, Style s)
		{
			if (s != null)
			{
				Font font = s.GetAttribute("Font") as Font;
				if (font != null)
				{
					float factor = (float)(font.SizeInPoints / DefaultFont.SizeInPoints);
					return ChangeImageSize(img, factor);
				}
			}
			return img;
		}

		/// <summary>
		/// A null image passes through as null. Otherwise both sides are multiplied by the factor
		/// and rounded.
		/// </summary>
		private Image ChangeImageSize(Image img, float factor)
		{
			if (img != null)
				img = ResizeImage(img, Convert.ToInt32(img.Width * factor), Convert.ToInt32(img.Height * factor));
			return img;
		}

		/// <summary>
		/// When the size already matches, the same instance is returned; otherwise a new Bitmap is
		/// created. Callers therefore cannot count on getting a fresh object. The source resolution
		/// is copied so the physical size stays proportional.
		/// </summary>
		private Image ResizeImage(Image img, int width, int height)
		{
			if (img.Width != width || img.Height != height)
			{
				Rectangle rect = new Rectangle(0, 0, width, height);
				var nImg = new Bitmap(width, height);
				nImg.SetResolution(img.HorizontalResolution, img.VerticalResolution);

				using (Graphics g = Graphics.FromImage(nImg))
				{
					// SourceCopy writes source pixels over the new bitmap instead of blending
					// them, so transparent areas of the source stay transparent.
					g.CompositingMode = CompositingMode.SourceCopy;
					g.CompositingQuality = CompositingQuality.HighQuality;
					g.InterpolationMode = InterpolationMode.HighQualityBicubic;
					g.SmoothingMode = SmoothingMode.HighQuality;
					g.PixelOffsetMode = PixelOffsetMode.HighQuality;

					using (ImageAttributes wrapMode = new ImageAttributes())
					{
						// Mirrored wrapping makes bicubic sampling at the borders read reflected
						// source pixels, not empty space, which keeps the edges from fading.
						wrapMode.SetWrapMode(WrapMode.TileFlipXY);
						g.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, wrapMode);
					}
				}

				return nImg;
			}

			return img;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// When ScrollByRowColumn is set, every command resolves to a position that lines a row or
		/// column edge up with the view edge. Otherwise the base behavior applies. Top gives 0 and
		/// bottom gives Int32.MaxValue. Thumb commands are rewritten as a line step in the drag
		/// direction, starting from the thumb position.
		/// </summary>
		protected override int OnChangeScrollBarPosition(int cmd, bool verticalBar, int curPos, int trackPos)
		{
			if ((ScrollOptions & ScrollFlags.ScrollByRowColumn) != 0)
			{
				// command starts as the incoming code and is replaced by a line step in the thumb
				// cases below.
				uint command = (uint)cmd;
				switch (cmd)
				{
					case NativeMembers.SB_TOP:
						return 0;					
					case NativeMembers.SB_BOTTOM:
						return Int32.MaxValue;
					case NativeMembers.SB_THUMBTRACK:
						// With track scrolling off, dragging the thumb leaves the position
						// unchanged.
						if (!ScrollTrackInternal)
							return curPos;
						// -1 means no drag is in progress. The first track message only records
						// its position and returns curPos, and SB_ENDSCROLL sets the value back to
						// -1.
						if (_lastScrollTrackPos < 0) _lastScrollTrackPos = trackPos;
						if (trackPos == _lastScrollTrackPos)
						{
							return curPos;
						}
						else
						{
							// The direction comes from comparing with the previous track position.
							// For example, from 100 to 130 is a line down measured from 130, so
							// the view snaps to the next row boundary past that point.
							command = (uint)((trackPos > _lastScrollTrackPos) ? NativeMembers.SB_LINEDOWN : NativeMembers.SB_LINEUP);
							_lastScrollTrackPos = trackPos;
							curPos = trackPos;
						}
						break;
					case NativeMembers.SB_THUMBPOSITION:
						// A released thumb only moves the view when DelayedScroll is set. It is
						// then handled as one line step from the release point.
						if ((ScrollOptions & ScrollFlags.DelayedScroll) == 0)
							return curPos;
						if (trackPos == curPos)
						{
							return curPos;
						}
						else
						{
							command = (uint)((trackPos > curPos) ? NativeMembers.SB_LINEDOWN : NativeMembers.SB_LINEUP);
							curPos = trackPos;
						}
						break;
					case NativeMembers.SB_ENDSCROLL:
						_lastScrollTrackPos = -1;
						break;
				}

				// The scrollable area is shifted by the current position so its edges can be
				// compared directly with row tops and bottoms.
				Rectangle rc = ScrollableRectangle;
				if (verticalBar)
				{
					rc.Offset(0, curPos);
					switch (command)
					{
						case NativeMembers.SB_LINEDOWN:
						{
							// Problem is that we may scroll too far fast reaching huge numbers and then the grid hang on displaying 
							// unexisting rows. So we start counting last line from the bottom
							int iter = Rows.GetItemAt(rc.Bottom);
							while (iter > -1 && iter < Rows.Count)
							{
								// The search starts at the row under the view bottom and stops at
								// the first row whose bottom lies past it. The position grows by
								// the gap: with a view bottom of 300 and a row bottom of 320, the
								// result is curPos + 20. If no row qualifies, curPos is returned.
								int bottom = Rows[iter].Bottom;
								if (bottom > rc.Bottom)
								{
									return curPos + (bottom - rc.Bottom);
								}
								iter++;
							}
						}
							break;
						case NativeMembers.SB_LINEUP:

							// The search walks back from the row under the view top to the first
							// row starting above it, which gives a negative step.
							for (int i = Rows.GetItemAt(rc.Top); i >= 0; i--)
							{
								int top = Rows[i].Top;
								if (top < rc.Top)
								{
									return curPos + (top - rc.Top);
								}
							}
							break;
						case NativeMembers.SB_PAGEDOWN:

							// The search starts two rows before the row one page below the view
							// bottom. If that lookup returns -1, 0 or 1, the index is not above
							// -1, the loop does not run and the result is Int32.MaxValue.
							for (int i = Rows.GetItemAt(rc.Bottom + rc.Height) - 2, n = Rows.Count; i > -1 && i < n; i++)
							{
								int bottom = Rows[i].Bottom;
								if (bottom > rc.Bottom)
								{
									return curPos + (bottom - rc.Bottom);
								}
							}
							return Int32.MaxValue;

						case NativeMembers.SB_PAGEUP:

							// If no row above starts before the view top, the position goes to 0.
							for (int n = Math.Min(Rows.Count - 1, (Rows.GetItemAt(rc.Top - rc.Height) + 2)), i = n; i >= 0; i--)
							{
								// The search starts two rows after the row one page above the top,
								// capped at the last row. A lookup of -1 above the content starts
								// the loop at row 1.
								int top = Rows[i].Top;
								if (top < rc.Top)
								{
									return curPos + (top - rc.Top);
								}
							}
							return 0;
					}
					return curPos;
				}
				else
				{
					rc.Offset(curPos, 0);

					switch (command)
					{
						case NativeMembers.SB_LINEDOWN:
							// In right-to-left layout the line and page directions swap, so the
							// same command moves the other way through the column order.
							return RightToLeft != RightToLeft.Yes ? GetHorzSbLineDownValue(curPos, rc) : GetHorzSbLineUpValue(curPos, rc);
						case NativeMembers.SB_LINEUP:
							return RightToLeft != RightToLeft.Yes ? GetHorzSbLineUpValue(curPos, rc) : GetHorzSbLineDownValue(curPos, rc);
						case NativeMembers.SB_PAGEDOWN:
							return RightToLeft != RightToLeft.Yes ? GetHorzSbPageDownValue(curPos, rc) : GetHorzSbPageUpValue(curPos, rc);
						case NativeMembers.SB_PAGEUP:
							return RightToLeft != RightToLeft.Yes ? GetHorzSbPageUpValue(curPos, rc) : GetHorzSbPageDownValue(curPos, rc);
					}
					return curPos;
				}
			}
			else return base.OnChangeScrollBarPosition(cmd, verticalBar, curPos, trackPos);
		}

		/// <summary>
		/// This is the horizontal counterpart of the vertical line-down step, using column right
		/// edges. When no column reaches past the view's right edge, curPos is kept.
		/// </summary>
		private int GetHorzSbLineDownValue(int curPos, Rectangle rc)
		{
			for (int i = Cols.GetItemAt(rc.Right), n = Cols.Count; i > -1 && i < n; i++)
			{
				int right = Cols[i].Right;
				if (right > rc.Right)
				{
					return curPos + (right - rc.Right);
				}
			}
			return curPos;
		}

		/// <summary>
		/// The search walks back from the column under the left edge to the first column starting
		/// left of it. When none is found, curPos is kept.
		/// </summary>
		private int GetHorzSbLineUpValue(int curPos, Rectangle rc)
		{
			for (int i = Cols.GetItemAt(rc.Left); i >= 0; i--)
			{
				int left = Cols[i].Left;
				if (left < rc.Left)
				{
					return curPos + (left - rc.Left);
				}
			}
			return curPos;
		}

		private int GetHorzSbPageDownValue(int curPos, Rectangle rc)
		{
			// The search starts two columns before the column one page to the right. When nothing
			// qualifies, the result is Int32.MaxValue.
			for (int i = Cols.GetItemAt(rc.Right + rc.Width) - 2, n = Cols.Count; i > -1 && i < n; i++)
			{
				int right = Cols[i].Right;
				if (right > rc.Right)
				{
					return curPos + (right - rc.Right);
				}
			}
			return Int32.MaxValue;
		}

		private int GetHorzSbPageUpValue(int curPos, Rectangle rc)
		{
			// The loop stops above index 0, so column 0 is never examined. If no column from 1
			// upward starts left of the view, the result is 0.
			for (int n = Math.Min(Cols.Count - 1, (Cols.GetItemAt(rc.Left - rc.Width) + 2)), i = n; i > 0; i--)
			{
				int left = Cols[i].Left;
				if (left < rc.Left)
				{
					return curPos + (left - rc.Left);
				}
			}
			return 0;
		}

		/// <summary>
		/// Gets or view of the row validating event.
		/// </summary>
		[C1Description("RowValidating", "Fires when a row is losing focus and needs to be validated.")]
		public event RowColEventHandler RowValidating;
		///<exclude/>
		protected virtual void OnRowValidating(RowColEventArgs e)
		{
			if (RowValidating != null)
				RowValidating(this, e);
		}
		/// <summary>
		/// Gets or view of the row validated event.
		/// </summary>
		[C1Description("RowValidated", "Fires after a row lost focus and has been validated.")]
		public event RowColEventHandler RowValidated;
		///<exclude/>
		protected virtual void OnRowValidated(RowColEventArgs e)
		{
			if (RowValidated != null)
				RowValidated(this, e);
		}

		///<exclude/>
		protected override void OnValidating(CancelEventArgs e)
		{
			// A failed editor validation cancels first. RowValidating handlers then see that
			// Cancel value and may change it, and their result is copied back before the base
			// raises Validating. The row event fires only when a row is current.
			if (null != Editor && this._editHandler._validateFailed)
				e.Cancel = true;
			if (Row > -1)
			{
				RowColEventArgs r = new RowColEventArgs(Row, Col);
				r.Cancel = e.Cancel;
				OnRowValidating(r);
				e.Cancel = r.Cancel;
			}
			base.OnValidating(e);
		}

		///<exclude/>
		protected override void OnValidated(EventArgs e)
		{
			// RowValidated fires for the current row before the base raises Validated.
			if (Row > -1)
			{
				RowColEventArgs r = new RowColEventArgs(Row, Col);
				OnRowValidated(r);
			}
			base.OnValidated(e);
		}

		#endregion

		#region Internal Methods

		private string GetSearchDefinition(string search, bool highlight, bool filter,
		                                   bool onlyVisibleColumns, bool onlyVisibleRows)
		{
			// Blank or whitespace-only text gives _defaultSearchDefinition. Otherwise one element
			// is written, such as SearchDefinition with Search="abc" Highlight="True" and so on.
			// The bool.ToString values round-trip through bool.Parse in SetSearchDefinition.
			string s = search.Trim();
			if (string.IsNullOrEmpty(s))
				return _defaultSearchDefinition;

			var sb = new StringBuilder();
			var settings = new XmlWriterSettings();
			settings.Encoding = Encoding.UTF8;
			// Entitizing keeps line breaks inside the search text from being normalized when the
			// attribute is read back.
			settings.NewLineHandling = NewLineHandling.Entitize;
			settings.OmitXmlDeclaration = true;
			using (var writer = XmlWriter.Create(sb, settings))
			{
				writer.WriteStartElement("SearchDefinition");
				writer.WriteAttributeString("Search", s);
				writer.WriteAttributeString("Highlight", highlight.ToString());
				writer.WriteAttributeString("Filter", filter.ToString());
				writer.WriteAttributeString("OnlyVisibleColumns", onlyVisibleColumns.ToString());
				writer.WriteAttributeString("OnlyVisibleRows", onlyVisibleRows.ToString());
				writer.WriteEndElement();
			}
			return sb.ToString();
		}

		private void SetSearchDefinition(string searchDef)
		{
			// These defaults apply only to null or empty input. When an attribute is missing from
			// the XML, its flag becomes false and the search text becomes empty. An attribute
			// value that is neither True nor False makes bool.Parse throw FormatException.
			string search = string.Empty;
			bool highlight = true;
			bool filter = true;
			bool onlyVisibleColumns = false;
			bool onlyVisibleRows = false;
			if (!string.IsNullOrEmpty(searchDef))
				using (var sr = new StringReader(searchDef))
					using (var reader = XmlReader.Create(sr))
					{
						while (reader.Read())
						{
							// Only top-level elements are examined, and each SearchDefinition
							// element overwrites the values read so far.
							if (reader.NodeType == XmlNodeType.Element
								&& reader.Depth == 0)
							{
								if (reader.Name == "SearchDefinition")
								{
									string attr = reader.GetAttribute("Search");
									search = attr == null ? string.Empty : attr;
									attr = reader.GetAttribute("Highlight");
									highlight = attr != null && bool.Parse(attr);
									attr = reader.GetAttribute("Filter");
									filter = attr != null && bool.Parse(attr);
									attr = reader.GetAttribute("OnlyVisibleColumns");
									onlyVisibleColumns = attr != null && bool.Parse(attr);
									attr = reader.GetAttribute("OnlyVisibleRows");
									onlyVisibleRows = attr != null && bool.Parse(attr);
								}
								else
								{
									// A root element with any other name leaves the search text
									// empty, so the stored definition becomes
									// _defaultSearchDefinition. The method returns without
									// applying a search.
									_searchDefinition = GetSearchDefinition(search, highlight, filter, onlyVisibleColumns, onlyVisibleRows);
									return;
								}
							}
						}
					}
			else
			{
				// Null or empty input resets the stored definition and clears the filter. An empty
				// search is then applied with highlight and filter on.
				_searchDefinition = _defaultSearchDefinition;
				ClearFilter();
			}
			ApplySearch(search, highlight, filter, onlyVisibleColumns, onlyVisibleRows);
		}

		internal GridUiaElement GridUiaElement
		{
			// The element is created on first access and reused after that.
			get
			{
				if (_gridUiaElement == null)
					_gridUiaElement = new GridUiaElement(this);
				return _gridUiaElement;
			}
		}

		internal bool SupportsUiaProviders
		{
			// UI Automation providers are offered only when the platform's Level1 accessibility
			// improvements are enabled and the grid is not in the designer.
			get { return AccessibilityImprovements.Level1 && !DesignMode; }
		}

		private void UpdateScrollSize()
		{
			// Nothing is done before the model exists or while UpdateCount is above zero, so
			// batched changes recompute the extent once.
			if (_gridModel == null)
				return;
			if (UpdateCount <= 0)
			{
				Size sz = new Size(0, 0);
				int count = Cols.Count;
				// The extent is the right edge of the last column and the bottom of the last row;
				// for example, a last row bottom of 2000 gives a height of 2000.
				if (count > 0)
					sz.Width = Cols[count - 1].Right;
				count = Rows.Count;
				if (count > 0)
					sz.Height = Rows[count - 1].Bottom;
				ScrollSize = sz;

				// The view range depends on the new extent, so it is rebuilt right after
				// ScrollSize is set.
				UpdateViewRange();

				sz = new Size(Math.Max(5, Cols.DefaultSizeDisplay), Math.Max(5, Rows.DefaultSizeDisplay));
				Size newLiteSize = CustomSmallChange;
				// Unless a non-empty CustomSmallChange is set, one scroll step equals the default
				// column width and row height, each at least 5 pixels.
				if (newLiteSize.Equals(default(Size)))
				{
					SmallChange = sz;
				}
				else
				{
					SmallChange = CustomSmallChange;
				}
			}
		}		

		internal GridSelHandler SelHandler
		{
			get
			{
				// This is null until the model exists.
				if (_gridModel != null)
					return _gridModel._selHandler;
				else
					return null;
			}
		}

		internal GridEditHandler EditHandler
		{ get { return _editHandler; } }

		internal GridModel GridModel
		{
			get { return _gridModel; }
		}

		internal GridAddNewHandler AddNewHandler
		{
			get
			{
				if (_gridModel != null)
					return _gridModel._addNewHandler;
				else
					return null;
			}
		}

		internal GridMouseHandler MouseHandler
		{
			get { return _mouseHandler; }
		}
		internal MouseStateEnum MouseState
		{
			get { return _mouseHandler.State; }
		}

		internal CellRange ViewRange
		{
			// The value is cached and refreshed only by UpdateViewRange.
			get { return _viewRange; }
		}

		internal bool Initializing { get { return _initializing; } }
		
		internal void ResetMouseOperation()
		{
			_mouseHandler.ResetMouse();
		}

		internal virtual Point GetCellAt(int x, int y, bool fixedOK, bool ignoreFooters = false)
		{
			// The result holds the column in X and the row in Y, with -1 where nothing is hit.
			// Fixed and frozen cells are tested first in unscrolled coordinates; all others
			// subtract ScrollPosition. In right-to-left layout, x is mirrored against the client
			// width first.
			int i;
			Point hit = new Point(-1, -1);
			if (Rtl)
				x = ClientRectangle.Width - x;
			if (fixedOK)
			{
				int nFixedCols = Cols.Fixed + Cols.Frozen;
				for (i = 0; i < nFixedCols; i++)
				{
					if (Cols[i].Right > x)
					{
						hit.X = i;
						break;
					}
				}
			}
			if (hit.X < 0)
				hit.X = Cols.GetItemAt(x - ScrollPosition.X);
			// With the last column extended, a point right of every column maps to the last
			// column.
			if (hit.X < 0 && _extendLastCol && x > 0)
				hit.X = Cols.GetLast();
			if (fixedOK)
			{
				int nFixedRows = Rows.Fixed + Rows.Frozen;
				for (i = 0; i < nFixedRows; i++)
				{
					if (Rows[i].Bottom > y)
					{
						hit.Y = i;
						break;
					}
				}
			}
			if (hit.Y < 0)
			{
				// footerTop is positive when y falls inside the footer band at the bottom. For
				// example, a client height of 400, footer height of 40 and y of 390 give 30.
				int footerTop = y - (ClientRectangle.Height - Footers.Height);

				if (footerTop <= 0 || ignoreFooters || Footers.Rows.Count == 0)
				{
					hit.Y = Rows.GetItemAt(y - ScrollPosition.Y);
					if (hit.Y >= 0 && Rows[hit.Y].IsFooter && Footers.Fixed)
						hit.Y = hit.X < Cols.Fixed ? -1 : (Rows.GetCount() - 1);
				}
				else
				{  // mouse in the footers
					// A point inside the band is turned into a content coordinate by offsetting
					// from the first footer row's start.
					int footerBeg = Footers.Rows[0].Beg + footerTop;
					hit.Y = Rows.GetItemAt(footerBeg);
				}
			}

			return hit;
		}

		internal Point GetCellAt(int x, int y)
		{
			// This form allows fixed cells and takes footers into account.
			return GetCellAt(x, y, true, false);
		}
		internal virtual bool IsCellFixedOrFrozen(int row, int col)
		{
			return _gridModel.IsCellFixedOrFrozen(row, col);
		}

		internal virtual bool IsCellEditing(int row, int col)
		{
			// A cell counts as editing only when a visible editor with positive width sits on the
			// edit handler's row and column.
			return null != Editor &&
				Editor.Visible &&
				Editor.Width > 0 &&
				row == _editHandler.Row && col == _editHandler.Col;
		}

		/// <summary>
		/// An empty size here means UpdateScrollSize derives the small change from the default
		/// sizes.
		/// </summary>
		protected Size CustomSmallChange { get; set; }

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void MoveSelection(MoveCursorEnum move, bool extend)
		{
			CellRange r = SelHandler.GetRange();
			// Extending moves the far corner (r2, c2), leaving the anchor in place. A plain move
			// starts from the anchor (r1, c1).
			int row = extend ? r.r2 : r.r1, col = extend ? r.c2 : r.c1;
			MoveSelection(move, extend, row, col);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void MoveSelection(MoveCursorEnum move,
													  bool extend, int row, int col)
		{
			int tmp;
			switch (move)
			{
				case MoveCursorEnum.CellPrev:
					// GetPrevious returns the same index when nothing comes earlier. At the first
					// column, the move wraps to the last column of the previous row; at the very
					// first cell, nothing changes.
					tmp = Cols.GetPrevious(col);
					if (tmp != col)
					{
						col = tmp;
					}
					else
					{
						tmp = Rows.GetPrevious(row);
						if (tmp != row)
						{
							row = tmp;
							col = Cols.GetLast();
						}
					}
					break;
				case MoveCursorEnum.CellNext:
					// At the last column, the move wraps to the first column of the next row, if
					// there is one.
					tmp = Cols.GetNext(col);
					if (tmp != col)
					{
						col = tmp;
					}
					else
					{
						tmp = Rows.GetNext(row);
						if (tmp != row)
						{
							row = tmp;
							col = Cols.GetFirst();
						}
					}
					break;
				case MoveCursorEnum.CellUp:
					row = Rows.GetPrevious(row);
					break;
				case MoveCursorEnum.CellDown:
					row = Rows.GetNext(row);
					break;
				case MoveCursorEnum.PageUp:
					row = GetPreviousPage(Rows, row, true);
					break;
				case MoveCursorEnum.PageDown:
					row = GetNextPage(Rows, row, true);
					break;
				case MoveCursorEnum.PageLeft:
					col = GetPreviousPage(Cols, col, false);
					break;
				case MoveCursorEnum.PageRight:
					col = GetNextPage(Cols, col, false);
					break;
				case MoveCursorEnum.HomeUp:
					row = Rows.GetFirst();
					break;
				case MoveCursorEnum.EndDown:
					row = Rows.GetLast();
					break;
				case MoveCursorEnum.HomeLeft:
					col = Cols.GetFirst();
					break;
				case MoveCursorEnum.EndRight:
					col = Cols.GetLast();
					break;
				case MoveCursorEnum.CellLeft:
					tmp = Cols.GetPrevious(col);
					// At the first column, the key goes to the outline tree, which returns the row
					// to use.
					if (tmp == col)
						row = _gridModel.Tree.HandleKey(row, MoveCursorEnum.CellLeft);
					else
						col = tmp;
					break;
				case MoveCursorEnum.CellRight:
					tmp = Cols.GetNext(col);
					// At the last column, the key goes to the outline tree, which returns the row
					// to use.
					if (tmp == col)
						row = _gridModel.Tree.HandleKey(row, MoveCursorEnum.CellRight);
					else
						col = tmp;
					break;
			}

			CellRange newSel;
			if (extend)
			{
				// Extending keeps r1 and c1 from the current selection and replaces only the far
				// corner.
				newSel = SelHandler.GetRange();
				newSel.r2 = row;
				newSel.c2 = col;
			}
			else
			{
				newSel = new CellRange(_gridModel, row, col);
			}
			SelHandler.Select(this, newSel, true, false);
		}

		//These functions proceed with an attempt when pageUp/Down is pressed and there is no such column/row
		internal int GetNextPage(RowColCollection coll, int item, bool vertical)
		{
			// Indexes below -1 come back unchanged. Display sizes of the following items are
			// summed until they fill the view. For example, with a 100-pixel view and 20-pixel
			// rows from item 5, the sum reaches 100 at i = 9, so the result is 9. If the items run
			// out, the result is the last one.
			if (item < -1)
				return item;

			Rectangle rc = ScrollableRectangle;
			int majorSize = vertical ? rc.Height : rc.Width;
			int prevSize = 0, newItem = -1;
			for (int i = item; i < coll.Count - 1; i++)
			{
				prevSize += coll[i + 1].SizeDisplay;
				if (prevSize >= majorSize)
				{
					newItem = i;
					break;
				}
			}
			if (newItem < 0)
				newItem = coll.Count - 1;

			// A hidden target moves to the next visible item, or back to the previous one if
			// nothing follows.
			if (coll[newItem].SizeDisplay == 0)
				newItem = coll.GetNext(newItem);

			if (coll[newItem].SizeDisplay == 0)
				newItem = coll.GetPrevious(newItem);

			// if we're at the bottom, move at least one!
			// also, if hidden, move to visible
			if (newItem == item && newItem < coll.Count - 1)
			{
				newItem = coll.GetNext(newItem);
			}
			return newItem;
		}

		internal int GetPreviousPage(RowColCollection coll, int item, bool vertical)
		{
			// Items at or before the first scrollable index come back unchanged. Sizes are summed
			// backwards until they fill the view. For example, with a 100-pixel view and 20-pixel
			// rows from item 10, the sum reaches 100 at i = 6, giving 6. The search stops at the
			// first scrollable index.
			if (item <= coll.Fixed)
				return item;

			Rectangle rc = ScrollableRectangle;
			int majorSize = vertical ? rc.Height : rc.Width;
			int prevSize = 0, newItem = -1;
			for (int i = item; i > coll.Fixed; i--)
			{
				prevSize += coll[i - 1].SizeDisplay;
				if (prevSize >= majorSize)
				{
					newItem = i;
					break;
				}
			}
			if (newItem < 0)
				newItem = coll.Fixed;

			if (coll[newItem].SizeDisplay == 0)
				newItem = coll.GetPrevious(newItem);

			if (coll[newItem].SizeDisplay == 0)
				newItem = coll.GetNext(newItem);

			// if we're at the top, move at least one!
			// also, if hidden, move to visible
			if (newItem == item && newItem > coll.Fixed)
			{
				newItem = coll.GetPrevious(newItem);
			}
			return newItem;
		}

		internal protected virtual int CheckNodeChildren(int row, int col, int level)
		{
			// Only row and level are passed to the model.
			return _gridModel.CheckNodeChildren(row, level);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual Rectangle GetCellRectDisplay(int row, int col,
																bool clipHorz, bool clipVert)
		{
			// An index past the end gives Rectangle.Empty. A row or column of -1 keeps the full
			// client span in that direction. Cells outside the fixed and frozen part are offset by
			// ScrollPosition.
			if (col >= Cols.Count || row >= Rows.Count)
				return Rectangle.Empty;

			var rcClient = ClientRectangle;
			var rc = rcClient;
			if (col > -1)
			{
				rc.X = Cols[col].Left;
				rc.Width = Cols[col].WidthDisplay;
			}
			if (row > -1)
			{
				rc.Y = Rows[row].Top;
				rc.Height = Rows[row].HeightDisplay;
			}
			int nFixedRows = Rows.Fixed + Rows.Frozen;
			int nFixedCols = Cols.Fixed + Cols.Frozen;
			if (row >= nFixedRows)
				rc.Y = rc.Y + ScrollPosition.Y;
			if (col >= nFixedCols)
				rc.X = rc.X + ScrollPosition.X;
			// Fixed footer rows are stacked from the client bottom. Heights are summed from the
			// last footer up to this one; with two 20-pixel footers and a bottom of 400, the upper
			// footer starts at 360 and the lower at 380.
			if (Footers.HasFixed && row > -1 && Footers.Rows.Contains(Rows[row]))
			{
				int sumHeight = 0;
				for (int i = Footers.Rows.Count - 1; i >= 0; i--)
				{
					sumHeight += Footers.Rows[i].HeightDisplay;
					if (Footers.Rows[i] == Rows[row]) break;
				}
				rc.Y = rcClient.Bottom - sumHeight;
			}
			if (clipHorz)
			{
				// Scrolled cells are cut at the first scrollable column's left edge so they stay
				// clear of the fixed and frozen area. The right side is held to 3 pixels past the
				// client edge.
				if (col >= nFixedCols)
				{
					int leftSize = Cols[nFixedCols].Left;
					if (rc.X < leftSize)
					{
						rc.Width -= leftSize - rc.X;
						rc.X = leftSize;
					}
				}
				if (rc.X > rcClient.Right + 3)
				{
					rc.X = rcClient.Right + 3;	// out of the cell rect
					rc.Width = 0;
				}
				if (rc.Right > rcClient.Right + 3)
				{
					rc.Width -= rc.Right - rcClient.Right - 3;
				}
			}
			if (clipVert)
			{
				// Scrolled cells are cut at the first scrollable row's top. The bottom is held to
				// 3 pixels past the client edge.
				if (row >= nFixedRows)
				{
					int topSize = Rows[nFixedRows].Top;
					if (rc.Y < topSize)
					{
						rc.Height -= topSize - rc.Y;
						rc.Y = topSize;
					}
				}
				if (rc.Y > rcClient.Bottom + 3)
				{
					rc.Y = rcClient.Bottom + 3;	// out of the cell rect
					rc.Height = 0;
				}
				if (rc.Bottom > rcClient.Bottom + 3)
				{
					rc.Height -= rc.Bottom - rcClient.Bottom - 3;
				}
			}
			// The last column stretches to the client's right edge. Columns after it are pushed
			// just past that edge.
			if (_extendLastCol && rc.Right < rcClient.Right)
			{
				int lastCol = Cols.GetLast();
				if (col == lastCol)
					rc.Width = rcClient.Right - rc.Left;
				if (col > lastCol)
					rc.X = rcClient.Right + 1;
			}

			if (rc.Width < 0)
				rc.Width = 0;
			if (rc.Height < 0)
				rc.Height = 0;
			// Mirroring comes last so every computation above works in left-to-right coordinates.
			if (Rtl)
				rc.X = ClientRectangle.Width - rc.Right;
			return rc;
		}

		internal Rectangle GetCellRectDisplay(int row, int col, bool clip)
		{
			return GetCellRectDisplay(row, col, clip, clip);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal Rectangle GetCellRectDisplay(int row, int col)
		{
			return GetCellRectDisplay(row, col, false, false);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual Rectangle GetCellRectEditor(int row, int col)
		{
			// get cell rectangle display, no clipping
			Rectangle r = GetCellRectDisplay(row, col);

			// clip to scrollable rectangle
			if (_gridModel.IsCellFrozen(row, col))
			{
				if (!_gridModel.IsCellFixed(row, col))
				{
					if (!Cols.IsFrozen(col))		// frozen row
					{
						var rcScr = GetScrollableRectangle(false);
						var rcScrollable = ScrollableRectangle;
						var rc = new Rectangle(Math.Max(rcScr.X, rcScrollable.X), rcScr.Y, Math.Min(rcScr.Width, rcScrollable.Width), rcScr.Height);
						r.Intersect(rc);
					}
					else if (!Rows.IsFrozen(row))		// frozen column
					{
						var rcScr = GetScrollableRectangle(false);
						var rcScrollable = ScrollableRectangle;
						var rc = new Rectangle(rcScr.X, rcScrollable.Y, rcScr.Width, rcScrollable.Height);
						r.Intersect(rc);
					}
				}
			}
			else
			{
				r.Intersect(ScrollableRectangle);
			}

			// The rectangle is reduced to the style's content area before the tree indent is
			// removed.
			r = GetCellStyleDisplay(row, col).GetContentRectangle(r);

			// shrink based on tree indent
			int indent = _gridModel.Tree.GetCellIndent(row, col);
			// The indent is only taken off cells wider than c_minimumGlyphImageSize. In
			// right-to-left layout only the width shrinks, because the content starts on the
			// right.
			if (indent > 0 && r.Width > c_minimumGlyphImageSize)
			{
				if (!Rtl) r.X += indent;
				r.Width -= indent;
			}

			// done
			return r;
		}

		internal bool ExtendCol(int col)
		{
			return _extendLastCol && col == Cols.GetLast();
		}

		internal void MouseSort(int col)
		{
			// The sort order toggles: a column without Ascending is sorted ascending, and one with
			// it is sorted descending. So None and Descending both become Ascending, and Ascending
			// becomes Descending.
			SortColEventArgs e = new SortColEventArgs(col, SortFlags.None);
			Column c = Cols[col];

			//toggle sorting
			bool asc = ((c.Sort & SortFlags.Ascending) == 0);
			e.Order = (asc)
				? ((e.Order | SortFlags.Ascending) & ~SortFlags.Descending)
				: ((e.Order | SortFlags.Descending) & ~SortFlags.Ascending);
						
			// fire events
			OnBeforeSort(e);

			// user said no?
			if (e.Cancel) return;

			// sorted user's way?
			if (e.Handled)
			{
				// If a BeforeSort handler sorted the data itself, only the sort indicator is
				// shown, and AfterSort is not raised.
				_gridModel.ShowSortAt(new List<SortFlags> {e.Order}, new List<int>{col});
				return;
			}
			int colStart = col;
			// In multi-column mode, unsorted columns left of this one become ascending, and the
			// sort covers every column from the first scrollable one through this one.
			if (AllowSorting == AllowSortingEnum.MultiColumn)
			{
				colStart = Cols.Fixed;
				//just sort others
				for (int i = Cols.Fixed; i < col; i++)
				{
					if (Cols[i].Sort == SortFlags.None)
						Cols[i].Sort = SortFlags.Ascending;
				}
			}
			
			c.Sort = e.Order;
			
			if (_gridModel.IsDataBound())
			{
				// With bound data, editing is finished and the data source told of lost focus
				// before the data source sorts.
				FinishEditing(); // solve the case when the editor is not hidden on sorting
				_gridModel._dataSource.OnLostFocus();
				// let the grid do the sorting
				_gridModel._dataSource.Sort(SortFlags.UseColSort, colStart, col);
			}
			else
			{
				// let the grid do the sorting
				Sort(SortFlags.UseColSort, colStart, col);
			}
			// The current row is brought back into view after sorting, and AfterSort follows.
			ShowCell(Row , -1);
			// notify
			OnAfterSort(e);
		}

		internal void UpdateViewRange()
		{
			if (_gridModel == null)
				return;

			// A call made while one is already running returns at once. The new range is computed
			// first because the editor position and the detail controls depend on it. The old
			// range is kept so the detail controls can compare old and new.
			if (!_updatingViewRange)
			{
				try
				{
					CellRange oldRange = _viewRange;
					_updatingViewRange = true;
					_viewRange = CalculateViewRangeFromScrollPosition(ScrollPosition);

					if (null != Editor)
						EditHandler.UpdatePosition();
					GridDataSource ds = _gridModel._dataSource;
					if (ds != null && ds._c1DataSource != null)
						ds._c1DataSource.BoundControlScrolled();

					UpdateDetailControlsInViewRange(oldRange);	// need to call after control is inited
				}
				finally
				{
					_updatingViewRange = false;
				}
			}	
		}

		internal CellRange CalculateViewRangeFromScrollPosition(Point scrollPosition)
		{
			// The result starts at -1, -1 and stays that way in any direction with no scrollable
			// items.
			CellRange r = new CellRange(_gridModel, -1, -1);
			Rectangle rc = ScrollableRectangle;
			int lastPos;

			// get visible rows
			RowCollection rws = Rows;
			int totalFixed = rws.Fixed + rws.Frozen;
			int nFooters = Footers.HasFixed ? Footers.Rows.Count : 0;
			if (totalFixed < rws.Count - nFooters)
			{
				// This turns the first scrollable row's top into the content coordinate at the
				// view top. For example, a top of 20 and a scroll Y of -100 give 120, and the rows
				// at 120 and 120 + height - 1 bound the range.
				lastPos = rws[totalFixed].Top - scrollPosition.Y;
				r.r1 = rws.GetItemAt(lastPos);
				r.r2 = rws.GetItemAt(lastPos + rc.Height - 1);
				// If the bottom lands past the content, the range ends at the last non-footer row.
				if (r.r2 < 0)
					r.r2 = rws.Count - nFooters - 1;
				if (r.r2 < rws.Fixed)
					r.r1 = r.r2 = totalFixed;
			}
			if (r.r2 < r.r1)
				r.r2 = r.r1;

			// get visible columns
			ColumnCollection cols = Cols;
			int nf = cols.Fixed + cols.Frozen;
			if (nf < cols.Count)
			{
				lastPos = cols[nf].Left - scrollPosition.X;
				r.c1 = cols.GetItemAt(lastPos);
				r.c2 = cols.GetItemAt(lastPos + rc.Width - 1);
				// If the right edge lands past the content, the range ends at the last column.
				if (r.c2 < 0)
					r.c2 = cols.Count - 1;
				if (r.c2 < nf)
					r.c1 = r.c2 = nf;
			}
			if (r.c2 < r.c1)
				r.c2 = r.c1;

			// ignore hidden rows/cols unless they show the range is invalid
			if (!ShowHiddenColumns && r.IsValid)
			{
				while (r.r1 < r.r2 && !rws[r.r1].Visible)
					r.r1++;
				while (r.r1 < r.r2 && !rws[r.r2].Visible)
					r.r2--;
				while (r.c1 < r.c2 && !cols[r.c1].Visible)
					r.c1++;
				while (r.c1 < r.c2 && !cols[r.c2].Visible)
					r.c2--;
			}

			// done
			return r;
		}

		internal Brush SkipBrush
		{
			// Only fully opaque SolidBrush values are stored; anything else is stored as null.
			get { return _gridModel._styles._styleCtx.GetSkipBrush(); }
			set
			{
				// code is only compatible with brushes that don't have transparency
				var sb = value as SolidBrush;
				if (sb == null || sb.Color.A != 255) value = null;
				_gridModel._styles._styleCtx.SetSkipBrush(value);
			}
		}

		void DrawHiddenMask(PaintEventArgs e, int col, int bottom)
		{
			// The mask is drawn only when hidden columns are shown and this column is flagged
			// Invisible. It covers the column from the client top down to the given bottom with
			// light gray at alpha 120, and is skipped when the area is off-screen or outside the
			// clip.
			if (!_gridModel.ShowHiddenColumns || (Cols[col]._flags & RowColFlags.Invisible) == 0)
				return;
			var rc = GetCellRectDisplay(TopRow, col, true, true);
			rc.Y = ClientRectangle.Top;
			rc.Height = bottom;
			if (rc.X < ClientRectangle.Right && rc.Width > 0 && e.Graphics.IsVisible(rc))
			{
				using (var b = new SolidBrush(Color.FromArgb(120, Color.LightGray)))
					e.Graphics.FillRectangle(b, rc);
			}
		}

		#endregion
	}
}
