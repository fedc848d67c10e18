using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel.Design.Serialization;

using C1.Win.FlexGrid.Util;
using C1.Win.FlexGrid.Util.Styles;
using C1.Util.Localization;
using C1.Win.CoditionalFormatting;
using System.Runtime.CompilerServices;
using C1.Win.FlexGrid.Resources;
using System.Reflection;

namespace C1.Win.FlexGrid
{
	/// <summary>
	/// FlexGrid that is derived by FlexGrid and TrueDBGrid classes.
	/// </summary>
	public abstract partial class C1FlexGridBase : Util.BaseControls.ScrollableControl, C1.Util.Localization.ICustomLocalizer, C1.Win.CoditionalFormatting.IFormattableView, System.ComponentModel.ISupportInitialize
	{
		/// <summary>
		/// Draws the grid glyph locating to the cell content.
		/// </summary>
		/// <param name="row">Row index of a cell.</param>
		/// <param name="col">Column index of a cell.</param>
		/// <param name="rc">Calculated rectangle on what the image should be drawn.</param>
		/// <param name="glyphEnum">The type of glyph to be added.</param>
		internal Image AddGlyph(int row, int col, ref Rectangle rc, GlyphEnum glyphEnum, bool useRect = true)
		{
			if (Glyphs == null)
				return null;
			Image img = null;
			if (glyphEnum == GlyphEnum.DBCursor)
			{
				var cellStyle = GetCellStyleDisplay(row, col);
				img = Glyphs.GetIconImage(glyphEnum, cellStyle);
				// A custom cursor color, when set, recolors the cursor glyph taken from the
				// current cell style.
				if (_dBCursorColor is Color c)
				{
					img = _imageWorker.GetColoredImage("DBCursor", img, c);
				}
			}
			else
			{
				var cellStyle = GetCellStyleDisplay(row, col);
				img = Glyphs.GetIconImage(glyphEnum, cellStyle);
			}
			// A glyph wider than the rectangle is dropped only when useRect is true; the rectangle
			// is then left unchanged.
			if ((img.Width > rc.Width) && (useRect))
				return null;
			// The caller's rectangle loses the glyph width even when useRect is false, so the
			// space is reserved for the glyph whether or not it would fit.
			rc.Width -= img.Width;
			if ((Rtl) && (glyphEnum == GlyphEnum.DBCursor))
			{
				// The mirrored cursor is drawn on a new bitmap so the image returned by Glyphs is
				// not flipped in place; the caller receives a bitmap of its own.
				var image = new Bitmap(img);
				image.RotateFlip(RotateFlipType.RotateNoneFlipX);
				return image;
			}
			else
			{
				return img;
			}
		}

		/// <summary>
		/// Draws the C1ErrorProvider glyph locating to the cell content.
		/// </summary>
		/// <param name="row">Row index of a cell.</param>
		/// <param name="col">Column index of a cell.</param>
		/// <param name="rc">Calculated rectangle on what the image should be drawn.</param>
		internal Bitmap GetC1ErrorProviderIconImage(int row, int col, ref Rectangle rc, bool useRect = true)
		{
			Component errorProvider = C1SuperErrorProvider;
			if (errorProvider != null)
			{
				// The error provider is reached by reflection: only a public property named Icon
				// of type Icon is used, and anything else yields no image.
				PropertyInfo iconProperty = errorProvider.GetType().GetProperty("Icon", typeof(Icon));
				if (iconProperty != null)
				{
					var errorIcon = iconProperty.GetValue(errorProvider, null) as Icon;
					if (errorIcon != null)
					{
						CellStyle cellStyle = GetCellStyleDisplay(row, col);
						var indicatorImage = Glyphs.GetIconImage(GlyphEnum.ErrorInfo, cellStyle);
						using (var errorImage = errorIcon.ToBitmap())
						{
							// The provider icon is scaled to the size of the built-in error glyph,
							// keeping its aspect ratio, so both indicators take the same space.
							Size finalIconSize = ScaleSizeToFitAnother(errorImage.Size, indicatorImage.Size);
							if ((finalIconSize.Width > rc.Width) && (useRect))
								return null;
							// The rectangle shrinks by the scaled icon width, not by the width of
							// the raw icon.
							rc.Width -= finalIconSize.Width;
							var image = new Bitmap(finalIconSize.Width, finalIconSize.Height);
							using (var g = Graphics.FromImage(image))
							{
								g.InterpolationMode = InterpolationMode.HighQualityBicubic;
								g.DrawImage(errorImage, new Rectangle(0, 0, image.Width, image.Height), 0, 0, errorImage.Width, errorImage.Height, GraphicsUnit.Pixel);
							}
							return image;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Fits sizeToFit inside sizeStandard, keeping its aspect ratio. For example, 32x16 into
		/// 16x16 gives 16x8, and 16x32 into 16x16 gives 8x32 scaled to 8x16.
		/// </summary>
		private Size ScaleSizeToFitAnother(Size sizeToFit, Size sizeStandard)
		{
			// Both must be greater than 0 for the ratio scale.
			double toFitWidth = Convert.ToDouble(sizeToFit.Width);
			double toFitHeight = Convert.ToDouble(sizeToFit.Height);
			double standardWidth = Convert.ToDouble(sizeStandard.Width);
			double standardHeight = Convert.ToDouble(sizeStandard.Height);

			double newWidth = 0;
			double newHeight = 0;

			// The side that limits the fit is chosen by comparing aspect ratios; a wider standard
			// means the height limits the fit.
			if ((standardWidth / standardHeight) > (toFitWidth / toFitHeight))
			{
				// Set the height of the standard size.
				newWidth = (standardHeight / toFitHeight) * toFitWidth;
				newHeight = standardHeight;
			}
			else
			{
				// Set the width of the standard size.
				newWidth = standardWidth;
				newHeight = (standardWidth / toFitWidth) * toFitHeight;
			}

			// Convert to whole number.
			Size newSize = Size.Empty;
			// A zero width and zero height in both sizes produce NaN; Size.Empty is returned then.
			if (!double.IsNaN(newWidth) && !double.IsNaN(newHeight))
			{
				newSize = new Size(Convert.ToInt32(newWidth), Convert.ToInt32(newHeight));
			}
			return newSize;
		}

		/// <summary>
		/// Returns the error text for a cell, or null. Precedence: editor validation or error
		/// events first, then IDataErrorInfo from the bound row.
		/// </summary>
		internal string GetErrorInfo(int row, int col)
		{
			if ((row < 0) || (col < 0))
				return null;
			GetErrorInfoEventArgs e = new GetErrorInfoEventArgs(row, col);
			//check whether editor validation failed.
			if (_editorValidationFailedReason == EditorValidationFailedReason.None)
			{
				// With fixed columns, column 0 is the row header and reports the row error, not a
				// cell error.
				if ((col == 0) && (Cols.Fixed > 0))
				{
					this.OnGetRowErrorInfo(e);
				}
				else if (!IsCellFixed(row, col))
				{
					this.OnGetCellErrorInfo(e);
				}
			}
			else
			{
				AssignEditorError(e, row, col);
			}

			//check whether error inner the event
			if ((e.ErrorText != null) && (e.ErrorText.Length > 0))
			{
				return e.ErrorText;
			}

			//check whether data supports IDataErrorInfo.
			if (_gridModel.IsDataBound())
			{
				IDataErrorInfo dataError = Rows[row].DataSource as System.ComponentModel.IDataErrorInfo;
				if (dataError != null)
				{
					string columnName = Cols[col].Name;
					// A named column returns here even when it has no error, so the row-level
					// Error is used only for a header column without a name.
					if ((columnName != null) && (columnName.Length > 0))
					{
						string propertyError = dataError[columnName];
						return ((propertyError != null) && (propertyError.Length > 0)) ? propertyError : null;
					}
					if ((col == 0) && (Cols.Fixed > 0))		// row header
					{
						string rowError = dataError.Error;
						return ((rowError != null) && (rowError.Length > 0)) ? rowError : null;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Fills in the message only for the cell being edited. Then OnGetEditorErrorInfo runs, so
		/// a handler can replace the text that was built.
		/// </summary>
		private void AssignEditorError(GetErrorInfoEventArgs e, int rowIndex, int columnIndex)
		{
			GridEditHandler eh = EditHandler;
			if (eh == null)
				return;

			int er = eh.Row;
			int ec = eh.Col;
			if (er != rowIndex || ec != columnIndex)
				return;

			Column column = Cols?[ec];
			if (column == null)
				return;
			string caption = column?.Caption;
			switch (_editorValidationFailedReason)
			{
				case EditorValidationFailedReason.Required:
					string message = column?.EditorValidation?.FirstOrDefault(r => r is RequiredRule)?.ErrorMessage;
					message = string.IsNullOrEmpty(message) ? RuntimeStrings.Errors.ValidationRequired : message;
					// The required message takes the column caption as {0}.
					e.ErrorText = string.Format(message, caption);
					break;
				case EditorValidationFailedReason.StringLength:
					StringLengthRule stringLengthRule = column?.EditorValidation?.FirstOrDefault(r => r is StringLengthRule) as StringLengthRule;
					if (stringLengthRule != null)
					{
						string errorMessage = stringLengthRule.ErrorMessage;
						int minimumLength = stringLengthRule.MinimumLength;
						int maximumLength = stringLengthRule.MaximumLength;
						if (string.IsNullOrEmpty(errorMessage))
						{
							// A minimum of 0 and a maximum of int.MaxValue mean no bound; the
							// default text is chosen by which bounds are set.
							if (minimumLength > 0 && maximumLength < int.MaxValue)
							{
								errorMessage = RuntimeStrings.Errors.ValidationStringLengthBetween;
							}
							else if (minimumLength > 0)
							{
								errorMessage = RuntimeStrings.Errors.ValidationStringLengthMinimum;
							}
							else if (maximumLength < int.MaxValue)
							{
								errorMessage = RuntimeStrings.Errors.ValidationStringLengthMaximum;
							}
						}
						// Format arguments are {0} caption, {1} maximum, {2} minimum. With both
						// bounds unset and no custom message, errorMessage stays null.
						e.ErrorText = string.Format(errorMessage, caption, maximumLength, minimumLength);
					}
					break;
				case EditorValidationFailedReason.Range:
					RangeRule rangeRule = column?.EditorValidation?.FirstOrDefault(r => r is RangeRule) as RangeRule;
					if (rangeRule != null)
					{
						string message5 = rangeRule.ErrorMessage;
						message5 = string.IsNullOrEmpty(message5) ? RuntimeStrings.Errors.ValidationRange : message5;
						object min = rangeRule.Minimum;
						object max = rangeRule.Maximum;
						e.ErrorText = string.Format(message5, caption, min, max);
					}
					break;
				case EditorValidationFailedReason.Compare:
					CompareRule compareRule = column?.EditorValidation?.FirstOrDefault(r => r is CompareRule) as CompareRule;
					if (compareRule != null)
					{
						string message2 = compareRule.ErrorMessage;
						message2 = string.IsNullOrEmpty(message2) ? RuntimeStrings.Errors.ValidationCompare : message2;
						string propertyName = compareRule.OtherProperty;
						// The other property is looked up by column name; a missing column gives a
						// null caption in the message.
						e.ErrorText = string.Format(message2, caption, Cols[propertyName]?.Caption);
					}
					break;
			}
			this.OnGetEditorErrorInfo(e);
		}

		internal bool GetDesignMode()
		{
			return DesignMode;
		}

		/// <summary>
		/// Editing must be allowed, and a designer never edits. A cell already in edit skips
		/// BeforeEdit, so the event is not raised again for it.
		/// </summary>
		internal bool CellHasEditor(int row, int col)
		{
			if (!this.IsEditingAllowed(row, col))
				return false;

			if (DesignMode)
			{
				return false;
			}
			if (IsCellEditing(row, col))
				return true;

			RowColEventArgs e = new RowColEventArgs(row, col);
			// BeforeEdit handlers can cancel, and then the cell is reported as having no editor.
			this.OnBeforeEdit(e);
			return !e.Cancel;
		}

		/// <summary>
		/// Plain text, number, check box and toggle editors never show a button, whatever the
		/// column setting.
		/// </summary>
		internal bool CellHasButton(int row, int col, EditorTypeEnum et)
		{
			switch (et)
			{
				case EditorTypeEnum.Default:
				case EditorTypeEnum.Text:
				case EditorTypeEnum.Number:
				case EditorTypeEnum.Checkbox:
				case EditorTypeEnum.ToggleText:
					return false;
			}

			return this.ShowCellEditorButtons(row, col);
		}

		private bool ShowCellEditorButtons(int row, int col)
		{
			switch (Cols[col].GetShowButtons())
			{
				case ShowButtonsEnum.Always:
					return true;
				case ShowButtonsEnum.Never:
					return false;
				case ShowButtonsEnum.WithFocus:
				// Inherit acts like WithFocus: the button shows only on the cursor cell.
				case ShowButtonsEnum.Inherit:
					return IsCellCursor(row, col);
				case ShowButtonsEnum.WhenEditing:
					return IsCellCursor(row, col) && (Editor != null);
			}
			return false;
		}

		/// <summary>
		/// Builds the display style by layering one built-in style over the model style with
		/// SetParent. The order gives precedence: search, highlight, selected headers, then focus
		/// and editor.
		/// </summary>
		internal C1.Win.FlexGrid.Util.Styles.Style GetStyleDisplay(int row, int col)
		{
			C1.Win.FlexGrid.Util.Styles.Style style = _gridModel.GetStyleDisplay(row, col);

			// check if search
			if (_kbdHandler.IsSearching() && IsCellCursor(row, col))
			{
				// Search mode marks only the cursor cell and returns at once, so no other state
				// changes its look.
				return _gridModel.GetStyle(CellStyleEnum.Search).SetParent(style, false);
			}

			// check if highlighted
			if (this.IsCellHighlighted(row, col))
				return _gridModel.GetStyle(CellStyleEnum.Highlight).SetParent(style, false);

			// specific hot tracking
			bool containskbFocus = HighLight == HighLightEnum.WithFocus && ContainsFocus;
			if (HighLight == HighLightEnum.Always || containskbFocus)
			{
				if (this.IsCellSelectedColumnHeader(row, col))
					return _gridModel.GetStyle(CellStyleEnum.SelectedColumnHeader).SetParent(style, false);
				if (this.IsCellSelectedRowHeader(row, col))
					return _gridModel.GetStyle(CellStyleEnum.SelectedRowHeader).SetParent(style, false);
			}
			if (IsCellFixed(row, col))
			{
				if (HighLight == HighLightEnum.Always || containskbFocus)
				{
					if (row < Rows.Fixed && Col > -1)
					{
						// With SelectedOnly, a header is marked only when the cursor row or column
						// matches the top-left cell of the selection range; other modes mark it
						// for any selected cell.
						if ((ShowThemedHeaders != ShowThemedHeadersEnum.SelectedOnly && IsCellSelected(Row, col)) ||
							(ShowThemedHeaders == ShowThemedHeadersEnum.SelectedOnly &&
							SelHandler._range.c1 == col && SelHandler._range.r1 == Row))
						{
							return _gridModel.GetStyle(CellStyleEnum.SelectedColumnHeader).SetParent(style, false);
						}
					}

					if (col < Cols.Fixed && Row > -1)
					{
						if ((ShowThemedHeaders != ShowThemedHeadersEnum.SelectedOnly && IsCellSelected(row, Col)) ||
							(ShowThemedHeaders == ShowThemedHeadersEnum.SelectedOnly &&
							SelHandler._range.r1 == row && SelHandler._range.c1 == Col))
						{
							return _gridModel.GetStyle(CellStyleEnum.SelectedRowHeader).SetParent(style, false);
						}
					}
				}
			}

			if (IsCellCursor(row, col))
			{
				// Focus and Editor styles stack, so an editing cursor cell carries both.
				if (Focused)
					style = _gridModel.GetStyle(CellStyleEnum.Focus).SetParent(style, false);
				if (Editor != null)
					style = _gridModel.GetStyle(CellStyleEnum.Editor).SetParent(style, false);
			}

			return style;
		}

		/// <summary>
		/// Only scrollable cells are searched, and only when highlighting is on. The All terms are
		/// tried before the Any terms. Returns the matched term and its position, or null and -1.
		/// </summary>
		internal string GetSearchDisplay(string str, int row, int col, out int startSearchIndex)
		{
			string searchStr = null;
			startSearchIndex = -1;

			if ((col >= Cols.Fixed) && (row >= Rows.Fixed) && (this.SearchCriterion != null) && (this.SearchCriterion.Highlight))
			{
				searchStr = FindStringInList(str, this.SearchCriterion.All, out startSearchIndex);
				if ((string.IsNullOrEmpty(searchStr)) && (startSearchIndex == -1))
					searchStr = FindStringInList(str, this.SearchCriterion.Any, out startSearchIndex);
			}

			return searchStr;
		}

		/// <summary>
		/// Returns the first term in list order found in str, ignoring case; this need not be the
		/// match nearest the start of str.
		/// </summary>
		private string FindStringInList(string str, List<string> list, out int startSearchIndex)
		{
			string searchStr = null;
			startSearchIndex = -1;
			for (int index = 0; (index < list.Count) && string.IsNullOrEmpty(searchStr) && startSearchIndex == -1; index++)
			{
				int index1 = str.IndexOf(list[index], StringComparison.InvariantCultureIgnoreCase);
				if (index1 != -1)
				{
					searchStr = list[index];
					startSearchIndex = index1;
				}
			}

			return searchStr;
		}

		/// <summary>
		/// The lock serializes writes to the model. A rejected value raises the grid error instead
		/// of throwing, and false is returned.
		/// </summary>
		internal bool SetDataInternal(int row, int col, object data, bool coerce)
		{
			lock (_thisLock)
			{
				bool ok = _gridModel.SetData(row, col, data, coerce, true);
				if (!ok)
				{
					ArgumentException ex = new ArgumentException(
						string.Format(CultureInfo.CurrentCulture, "Cannot assign value '{0}' to column {1}.", data, col));
					this.OnGridError(row, col, ex, true);
				}
				return ok;
			}
		}
		#region ** check boxes

		/// <summary>
		/// Returns the value contained in a cell when that cell contains a check box.
		/// </summary>
		/// <param name="row">Index of the row that contains the cell to inspect.</param>
		/// <param name="col">Index of the column that contains the cell to inspect.</param>
		/// <returns>A CheckEnum value with the check state for the given cell.</returns>
		public virtual CheckEnum GetCellCheck(int row, int col)
		{
			return _gridModel.GetCellCheck(row, col);
		}

		/// <summary>
		/// Sets the value in a cell that contains a check box.
		/// </summary>
		/// <param name="row">Index of the row that contains the cell to modify.</param>
		/// <param name="col">Index of the column that contains the cell to modify.</param>
		/// <param name="check">A CheckEnum value with the new check state for the cell.</param>
		public virtual void SetCellCheck(int row, int col, CheckEnum check)
		{
			_gridModel.SetCellCheck(row, col, check);
		}

		/// <summary>
		/// Sets the value in a cell that contains a check box. The cell must be in edit mode.
		/// </summary>
		/// <param name="row">Index of the row that contains the cell to modify.</param>
		/// <param name="col">Index of the column that contains the cell to modify.</param>
		/// <param name="check">A CheckEnum value with the new check state for the cell.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void SetCellCheckEdit(int row, int col, CheckEnum check)
		{
			SetCellCheck(row, col, check);
		}

		internal void ToggleCellCheck(int row, int col)
		{
			CheckEnum check = GetNextCheckValue(row, col);
			if (check != CheckEnum.None)
				SetCellCheck(row, col, check);
		}

		/// <summary>
		/// Two-state boxes alternate Checked and Unchecked, and Grayed goes to Checked. Three-state
		/// boxes cycle Checked, Unchecked, Grayed. Any other value gives None, which
		/// ToggleCellCheck treats as no change.
		/// </summary>
		internal CheckEnum GetNextCheckValue(CheckEnum chk)
		{
			switch (chk)
			{
				case CheckEnum.Checked:
					return CheckEnum.Unchecked;
				case CheckEnum.Unchecked:
					return CheckEnum.Checked;
				case CheckEnum.Grayed:
					return CheckEnum.Checked;
				case CheckEnum.TSChecked:
					return CheckEnum.TSUnchecked;
				case CheckEnum.TSUnchecked:
					return CheckEnum.TSGrayed;
				case CheckEnum.TSGrayed:
					return CheckEnum.TSChecked;
			}
			return CheckEnum.None;
		}

		internal CheckEnum GetNextCheckValue(int row, int col)
		{
			return GetNextCheckValue(GetCellCheck(row, col));
		}

		/// <summary>
		/// States with no check glyph return null; the initial Checked value is always replaced
		/// before use.
		/// </summary>
		internal Image GetCheckImage(CheckEnum chk, C1.Win.FlexGrid.Util.Styles.Style s)
		{
			GlyphEnum value = GlyphEnum.Checked;
			switch (chk)
			{
				case CheckEnum.Checked:
				case CheckEnum.TSChecked:
					value = GlyphEnum.Checked;
					break;
				case CheckEnum.Unchecked:
				case CheckEnum.TSUnchecked:
					value = GlyphEnum.Unchecked;
					break;
				case CheckEnum.Grayed:
				case CheckEnum.TSGrayed:
					value = GlyphEnum.Grayed;
					break;
				default:
					return null;
			}
			CellStyle cellStyle = new CellStyle(s);
			var img = Glyphs.GetIconImage(value, cellStyle);

			img = ScaleImage(img, s);
			return img;
		}

		/// <summary>
		/// Builds the check box area by removing, in the order painting uses, the tree indent, the
		/// collapse, indent and cursor glyphs, and the format icon.
		/// </summary>
		internal Rectangle GetCheckRect(int row, int col, C1.Win.FlexGrid.Util.Styles.Style s, Rectangle rc)
		{
			int indent = _gridModel.Tree.GetCellIndent(row, col);
			if ((indent > 0) && (rc.Width > c_minimumGlyphImageSize))
			{
				// In right-to-left layout the indent is taken from the right, so only the width
				// shrinks.
				if (Rtl == false)
					rc.X = rc.X + indent;
				rc.Width -= indent;
			}

			Image imgCollapse, imgIndent, imgUser, imgDbCursor;
			if (GetCellGlyphs(row, col, rc, out imgCollapse, out imgIndent, out imgUser, out imgDbCursor))
			{
				if (imgCollapse != null)
				{
					rc.X += imgCollapse.Width;
					rc.Width -= imgCollapse.Width;
				}
				if (imgIndent != null)
					rc.Width -= imgIndent.Width;
				if (imgDbCursor != null)
					rc.Width -= imgDbCursor.Width;
			}

			// check for format icon:
			int budge = GetFormatIconWidth(row, col, rc);
			if (budge != 0)
			{
				if (Rtl == false)
					rc.X += budge;
				rc.Width -= budge;
			}

			// The Checked glyph is measured whatever the state, so the rectangle depends only on
			// that glyph's size.
			GlyphEnum value = GlyphEnum.Checked;
			CellStyle cellStyle = new CellStyle(s);
			var img = Glyphs.GetIconImage(value, cellStyle);
			var newImg = ScaleImage(img, s);

			return s.GetImageRectangle(rc, newImg);
		}
		#endregion
		#region ** autosize

		/// <summary>
		/// Overloaded. Resizes columns to fit their contents.
		/// </summary>
		/// <param name="topRow">The index of the first row to include in the calculation.</param>
		/// <param name="leftCol">The index of the first column to include in the calculation.</param>
		/// <param name="bottomRow">The index of the last row to include in the calculation.</param>
		/// <param name="rightCol">The index of the last column to include in the calculation.</param>
		/// <param name="extraSpace">An extra number of pixels to add to the column width.</param>
		/// <param name="flags">An AutoSizeFlags value.</param>
		public virtual void AutoSizeCols(
			int topRow, int leftCol,
			int bottomRow, int rightCol,
			int extraSpace,
			AutoSizeFlags flags)
		{
			try
			{
				// Painting is suspended while columns are resized and resumed in finally, even if
				// measuring throws.
				BeginUpdate();
				using (Graphics g = CreateGraphics())
				{
					this.AutoSizeCols(g, topRow, leftCol, bottomRow, rightCol, extraSpace, flags);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		///  Overloaded. Resizes columns to fit their contents. 
		/// </summary>
		public virtual void AutoSizeCols()
		{
			// The overloads without extraSpace add 4 pixels to columns; row sizing adds none.
			this.AutoSizeCols(4);
		}
		/// <summary>
		/// Overloaded. Resizes columns to fit their contents.
		/// </summary>
		/// <param name="leftCol">The index of the first column to include in the calculation.</param>
		/// <param name="rightCol">The index of the last column to include in the calculation.</param>
		/// <param name="extraSpace">An extra number of pixels to add to the column width.</param>
		public virtual void AutoSizeCols(int leftCol, int rightCol, int extraSpace)
		{
			this.AutoSizeCols(0, leftCol, Rows.Count - 1, rightCol, extraSpace, AutoSizeFlags.IgnoreHidden);
		}
		/// <summary>
		/// Overloaded. Resizes columns to fit their contents.
		/// </summary>
		/// <param name="extraSpace">An extra number of pixels to add to the column width.</param>
		public virtual void AutoSizeCols(int extraSpace)
		{
			this.AutoSizeCols(0, 0, Rows.Count - 1, Cols.Count - 1, extraSpace, AutoSizeFlags.IgnoreHidden);
		}
		/// <summary>
		/// Overloaded. Resizes a column to fit its contents.
		/// </summary>
		/// <param name="col">The index of the column to size.</param>
		public virtual void AutoSizeCol(int col)
		{
			this.AutoSizeCol(col, 4);
		}
		/// <summary>
		/// Overloaded. Resizes a column to fit its contents.
		/// </summary>
		/// <param name="col">The index of the column to size.</param>
		/// <param name="extraSpace">An extra number of pixels to add to the column width.</param>
		public virtual void AutoSizeCol(int col, int extraSpace)
		{
			this.AutoSizeCols(0, col, Rows.Count - 1, col, extraSpace, AutoSizeFlags.IgnoreHidden);
		}
		/// <summary>
		/// Resizes the specified rows to fit their contents.
		/// </summary>
		/// <param name="topRow">The index of the first row to include in the calculation.</param>
		/// <param name="leftCol">The index of the first column to include in the calculation.</param>
		/// <param name="bottomRow">The index of the last row to include in the calculation.</param>
		/// <param name="rightCol">The index of the last column to include in the calculation.</param>
		/// <param name="extraSpace">An extra number of pixels to add to the row height.</param>
		/// <param name="flags">An AutoSizeFlags value.</param>
		public virtual void AutoSizeRows(
			int topRow, int leftCol,
			int bottomRow, int rightCol,
			int extraSpace,
			AutoSizeFlags flags)
		{
			try
			{
				BeginUpdate();
				using (Graphics g = CreateGraphics())
				{
					// Autosizing single-column wrap grid throws an OutOfMemoryException.
					// Temporary extends the right col when autosizing rows:
					int crcol = RightCol;
					// The last visible column is widened to the client edge while rows are
					// measured, so wrapped text is measured at the width it shows with. The width
					// is restored afterward, and the second measuring call is skipped by the
					// return.
					if ((crcol > -1)
						&& ExtendCol(crcol)
						&& Cols[crcol].StarWidth == null)
					{
						// If the column is not filled out visually, so we should increase its width to fill-out
						// visible rows/columns.
						if (Cols[crcol].Right < this.ScrollableRectangle.Right && this.Rows.Count > 0)
						{
							int tempWidth = Cols[crcol].Width;
							int width = base.ClientRectangle.Right - Cols[crcol].Left;
							
							// Respect grid content if the column is out of fixed area.
							if (crcol >= Cols.Fixed + Cols.Frozen)
							{
								width += this.ScrollPosition.X;
							}
							
							// Respect vertical scrollbar.
							if (!VerticalScrollBarIsVisible)
							{
								// When the content is taller than the client area, a vertical
								// scroll bar will appear, so its width is left out of the measured
								// width.
								if (base.ClientSize.Height + 1 > base.ScrollSize.Height)
								{
									width -= VerticalScrollBarWidth;
								}
							}

							Cols[crcol].Width = width;
							this.AutoSizeRows(g, topRow, leftCol, bottomRow, rightCol, extraSpace, flags);
							Cols[crcol].Width = tempWidth;
							return;
						}
					}
					this.AutoSizeRows(g, topRow, leftCol, bottomRow, rightCol, extraSpace, flags);
				}
			}
			finally
			{
				EndUpdate();
			}
		}
		/// <summary>
		/// Resizes all rows to fit their contents.
		/// </summary>
		public virtual void AutoSizeRows()
		{
			AutoSizeRows(0, 0, Rows.Count - 1, Cols.Count - 1, 0, AutoSizeFlags.IgnoreHidden);
		}
		/// <summary>
		/// Resizes a row to fit its contents.
		/// </summary>
		/// <param name="row">The index of the row to size.</param>
		public virtual void AutoSizeRow(int row)
		{
			AutoSizeRows(row, 0, row, Cols.Count - 1, 0, AutoSizeFlags.IgnoreHidden);
		}
		/// <summary>
		/// Auto-resize columns in response to changes in the layout.
		/// </summary>
		/// <param name="g">A Graphics object where measurements should happen.</param>
		/// <param name="row1">The index of the first row to include in the calculation.</param>
		/// <param name="col1">The index of the first column to include in the calculation.</param>
		/// <param name="row2">The index of the last row to include in the calculation.</param>
		/// <param name="col2">The index of the last column to include in the calculation.</param>
		/// <param name="extra">An extra number of pixels to add to the column width.</param>
		/// <param name="flags">An AutoSizeFlags value.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void AutoSizeCols(Graphics g,
			int row1, int col1, int row2, int col2, int extra, AutoSizeFlags flags)
		{
			// check limits:
			if (row2 > Rows.Count - 1)
				row2 = Rows.Count - 1;
			if (col2 > Cols.Count - 1)
				col2 = Cols.Count - 1;

			// compute each cell
			bool skipHidden = (flags & AutoSizeFlags.IgnoreHidden) != 0;
			bool sameSize = (flags & AutoSizeFlags.SameSize) != 0;
			int mw = -1;
			// Each column is measured in two passes: a quick GDI+ pass over all rows finds the
			// widest cell, then only that cell is measured again with forceGDIP false.
			for (int c = col1; c <= col2; c++)
			{
				Column col = Cols[c];
				Type t = col.DataType;
				// Hidden binary or list columns are skipped, so they are never resized.
				if (t == typeof(byte[]) || typeof(IList).IsAssignableFrom(t))
				{
					if (!col.Visible)
					{
						continue;
					}
				}
				int tw = Tree.TreeWidth(c);
				// Editable columns with a combo list or data map get room for a drop-down button,
				// added only for scrollable rows.
				int bw = col.AllowEditing && (!string.IsNullOrEmpty(col.ComboList) || (col.DataMap != null)) ? SystemInformation.VerticalScrollBarWidth : 0;
				int trow = -1, tcol = -1;
				for (int r = row1; r <= row2; r++)
				{
					// Footer rows get no tree indent.
					int setw = this.CalculateCellWidth(g, true, r, c, Rows[r].IsFooter ? 0 : tw, bw, skipHidden);
					if (setw > mw)
					{
						mw = setw;
						trow = r;
						tcol = c;
					}
				}
				if (trow > -1 && tcol > -1)
					mw = this.CalculateCellWidth(g, false, trow, tcol, Rows[trow].IsFooter ? 0 : tw, bw, skipHidden);
				// Without SameSize the maximum is reset for each column. With SameSize it runs
				// across all columns, and every column gets the widest value.
				if (!sameSize && mw > -1)
				{
					Cols[c].Width = mw + extra;
					mw = -1;
				}
			}
			if (sameSize && mw > -1)
			{
				for (int c = col1; c <= col2; c++)
					Cols[c].Width = mw + extra;
			}
		}
		/// <summary>
		/// Returns -1 when there is nothing to measure: no such row, a hidden row when skipped, or
		/// no text and no image.
		/// </summary>
		private int CalculateCellWidth(Graphics g, bool forceGDIP, int row, int col, int treeWidth, int btnWidth, bool skipHidden)
		{
			int c = Rows.Count;
			if (c == 0 || row >= c)
				return -1;
			if (skipHidden && Rows[row].HeightDisplay == 0)
				return -1;

			Image img;
			CheckEnum chk;
			string str = this.GetDataDisplay(row, col, out img, out chk);
			C1.Win.FlexGrid.Util.Styles.Style s = this.GetStyleDisplay(row, col);

			// need to replace strings or images?
			bool ownerDraw = _drawMode == DrawModeEnum.OwnerDraw || GetRenderer() != null;
			// Formatting and owner-draw handlers run while measuring, with an empty rectangle, so
			// their text, image and style changes affect the size.
			if (ownerDraw || IsCellFormatting)
			{
				CellStyle cellStyle = new CellStyle(s);
				OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(this, g, row, col, cellStyle, Rectangle.Empty, str, img);
				if (IsCellFormatting)
					OnCellFormatting(e);
				if (ownerDraw)
					this.OnOwnerDrawCellInternal(e);
				str = e.Text;
				img = e.Image;
				s = e.StyleDisplay;
			}

			if (img == null && chk != CheckEnum.None)
				img = GetCheckImage(chk, s);
			if (img == null && (str == null || str.Length == 0))
				return -1;

			int tw = s.GetWidth(g, forceGDIP, str, img);
			if (!Rows[row].IsFooter)
				tw += treeWidth;
			if (row >= Rows.Fixed)
				tw += btnWidth;
			return tw;
		}
		/// <summary>
		/// Resizes rows to fit their contents.
		/// </summary>
		/// <param name="g">A Graphics object where measurements should happen.</param>
		/// <param name="row1">The index of the first row to include in the calculation.</param>
		/// <param name="col1">The index of the first column to include in the calculation.</param>
		/// <param name="row2">The index of the last row to include in the calculation.</param>
		/// <param name="col2">The index of the last column to include in the calculation.</param>
		/// <param name="extra">An extra number of pixels to add to the row height.</param>
		/// <param name="flags">An AutoSizeFlags value.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void AutoSizeRows(Graphics g,
			int row1, int col1, int row2, int col2, int extra, AutoSizeFlags flags)
		{
			// check limits:
			if (row2 > Rows.Count - 1)
				row2 = Rows.Count - 1;
			if (col2 > Cols.Count - 1)
				col2 = Cols.Count - 1;

			// compute each cell
			bool skipHidden = (flags & AutoSizeFlags.IgnoreHidden) != 0;
			bool sameSize = (flags & AutoSizeFlags.SameSize) != 0;
			int mh = -1;
			for (int r = row1; r <= row2; r++)
			{
				int trow = -1, tcol = -1;
				for (int c = col1; c <= col2; c++)
				{
					int setw = this.CalculateCellHeight(g, true, r, c, skipHidden);
					if (setw > mh)
					{
						mh = setw;
						trow = r;
						tcol = c;
					}
				}
				if (trow > -1 && tcol > -1)
					mh = this.CalculateCellHeight(g, false, trow, tcol, skipHidden);
				if (!sameSize && mh > -1)
				{
					int val = mh + extra;
					// A height no larger than the default is stored as -1 rather than as a fixed
					// value; with SameSize one value is set for all rows in the range.
					if (val <= Rows.DefaultSizeDisplay)
					{
						val = -1;
					}
					Rows[r].Height = val;
					mh = -1;
				}
			}
			if (sameSize && mh > -1)
			{
				int val = mh + extra;
				if (val <= Rows.DefaultSizeDisplay)
				{
					val = -1;
				}
				for (int r = row1; r <= row2; r++)
				{
					Rows[r].Height = val;
				}
			}
		}
		/// <summary>
		/// Measures height at the column's displayed width minus the tree indent, so wrapped text
		/// grows with narrow columns. Returns -1 for missing or hidden columns and for empty cells.
		/// </summary>
		private int CalculateCellHeight(Graphics g, bool forceGDIP, int row, int col, bool skipHidden)
		{
			int c = Cols.Count;
			if (c == 0 || col >= c)
				return -1;
			if (skipHidden && Cols[col].WidthDisplay == 0)
				return -1;
			
			Image img;
			CheckEnum chk;
			string str = this.GetDataDisplay(row, col, out img, out chk);
			C1.Win.FlexGrid.Util.Styles.Style s = this.GetStyleDisplay(row, col);

			// need to replace strings or images?
			bool ownerDraw = _drawMode == DrawModeEnum.OwnerDraw || GetRenderer() != null;
			if (ownerDraw || IsCellFormatting)
			{
				CellStyle cellStyle = new CellStyle(s);
				OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(this, g, row, col, cellStyle, Rectangle.Empty, str, img);
				if (IsCellFormatting)
					OnCellFormatting(e);
				if (ownerDraw)
					this.OnOwnerDrawCellInternal(e);
				str = e.Text;
				img = e.Image;
				s = e.StyleDisplay;
			}
			// A check box cell is measured by its glyph alone; its text is dropped.
			if (img == null && chk != CheckEnum.None && IsCellCheckBox(row, col))
			{
				img = this.GetCheckImage(chk, s);
				str = null;
			}

			if (img == null && (str == null || str.Length == 0))
				return -1;

			int tw = Rows[row].IsFooter ? 0 : Tree.TreeWidth(col);
			int cw = Cols[col].WidthDisplay - tw;
			return s.GetHeight(g, forceGDIP, cw, str, img);
		}
		#endregion
		#region ** sort

		/// <summary>
		/// Gets the column used to sort the grid. This property is read only.
		/// </summary>
		[Browsable(false)]
		public Column SortColumn
		{
			get
			{
				// Only the first of the last sorted columns is reported; with no sort the result
				// is null.
				if (_gridModel != null && _gridModel.LastSortedColumns != null && _gridModel.LastSortedColumns.Count != 0)
					return _gridModel.LastSortedColumns[0];
				return null;
			}
		}

		#endregion
		#region ** ShowThemedHeaders
		/// <summary>
		/// Gets or sets whether the control should use Xp themes for displaying row or column headers.
		/// </summary>
		[
		C1Description("ShowThemedHeaders", "Gets or sets whether the control should use Xp themes for displaying row or column headers."),
		DefaultValue(ShowThemedHeadersEnum.Auto),
		C1Category("Appearance")
		]
		public ShowThemedHeadersEnum ShowThemedHeaders
		{
			get
			{
				return _themedHeaders;
			}
			set
			{
				// Setting the same value skips the repaint.
				if (_themedHeaders == value)
					return;

				_themedHeaders = value;
				Invalidate();
			}
		}
		#endregion
		#region ** events override
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Pending edits are finished before the handle goes away.
			FinishEditing();
			base.OnHandleDestroyed(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// invalidate the current cell to show focus selection:
			if (this.HighLight == HighLightEnum.WithFocus)
				Invalidate();
			else
				Invalidate(SelHandler.GetCursor());

			base.OnGotFocus(e);

			// inform accessibility
			this.AccessibilityNotifyClients(AccessibleEvents.Focus, Row, Col);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// if design mode, don't do anything...
			if (DesignMode && !_gridModel._designerActive)
			{
				base.OnLostFocus(e);
				return;
			}

			// fix bug with losing the focus while tracking:
			if (base.Capture)
				base.Capture = false;
			// Mouse capture and any pending mouse operation are reset, so a drag does not go on
			// without focus.
			ResetMouseOperation();

			// prevent from invalidation if some editor has been focused.
			if (Editor != null && Editor.Focused == true)
				return;

			// invalidate the current cell to hide focus selection:
			if (this.HighLight == HighLightEnum.WithFocus)
				Invalidate();
			else
				Invalidate(SelHandler.GetCursor());

			if (_gridModel.IsDataBound())
				_gridModel._dataSource.OnLostFocus();

			base.OnLostFocus(e);
		}
		#region ** keyboard

		protected override bool IsInputKey(Keys keyData)
		{
			// 1. Enter, Tab, Up, Down, Right, Left are assigned to a grid,
			// otherwise it will be processed by our Control base class and
			// assignment will be lost.
			if (_kbdHandler.IsInputKey(keyData))
				return true;

			// 2. Default processing
			return base.IsInputKey(keyData);
		}

		protected override bool IsInputChar(char charCode)
		{
			// Every character reaches KeyPress, so typing can start editing.
			return true;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// A key press cancels any drag or resize in progress before handlers run.
			if (_mouseHandler != null)
				_mouseHandler.CancelDragResize();

			base.OnKeyDown(e);

			// User KeyDown handlers run first and can stop grid navigation by setting Handled.
			if (e.Handled)
				return;

			if (_kbdHandler != null)
				_kbdHandler.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// While an editor is open, the KeyPress event is not raised for the grid.
			if (Editor == null)
				base.OnKeyPress(e);

			if (e.Handled == false && _kbdHandler != null)
				if (_kbdHandler.OnKeyPress(e))
					e.Handled = true;
		}
		#endregion ** keyboard
		#endregion ** events override
		#region ** private
		internal Point HotTrack
		{
			get
			{
				return _hotTrack;
			}
			set
			{
				// Event order: repaint old cell, leave old cell, hover, enter new cell, store,
				// repaint new cell, show label. During MouseEnterCell, HotTrack still returns the
				// old cell.
				if (value == _hotTrack)
					return;
				
				InvalidateHotTrack();
				if (_hotTrack.X > -1 && _hotTrack.Y > -1)
				{
					if (_cellLabelControl != null)
						_cellLabelControl.Hide();

					// don't forget to reset the tooltip if it was reset in MouseHoverCell event
					OnMouseLeaveCell(new RowColEventArgs(_hotTrack.Y, _hotTrack.X));
				}

				// Hover is raised on every change, including moves off all cells.
				OnMouseHoverCell(EventArgs.Empty);

				if (value.X > -1 && value.Y > -1)
				{
					OnMouseEnterCell(new RowColEventArgs(value.Y, value.X));
				}

				_hotTrack = value;
				InvalidateHotTrack();

				if ((_cellLabelControl != null) && (_hotTrack.X > -1 && _hotTrack.Y > -1))
					_cellLabelControl.ShowCellLabel();
			}
		}
		#endregion ** private
	}
}
