/*
 * Paints the grid on each paint event. DrawGrid chooses which header kinds get themed drawing,
 * draws the visible scrollable rows, then fixed and frozen rows, then fixed footers, and finally
 * fills the blank area right of and below the last cell. Each row is drawn cell by cell through
 * DrawCell, which adds editor buttons, check images, focus rectangles and frozen edge lines.
 * DrawCellBody lets CellFormatting, owner draw handlers or a renderer change the cell first.
 * DrawCellBase then adds tree outlines, the outline button bar or glyphs before StyleRender hands
 * the cell to the style. The fields _themedRowHeaders, _themedColHeaders and SkipBrush are set in
 * DrawGrid and read by the drawing methods it calls, so they hold only for the current paint.
 */
using C1.Util.Licensing;
using C1.Win.CoditionalFormatting;
using C1.Win.FlexGrid.Util;
using C1.Win.FlexGrid.Util.BaseControls;
using C1.Win.FlexGrid.Util.Cells;
using C1.Win.FlexGrid.Util.Data;
using C1.Win.FlexGrid.Util.Styles;
using C1.Win.FlexGrid.Util.Structures.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.FlexGrid
{
    public abstract partial class C1FlexGridBase : C1.Win.FlexGrid.Util.BaseControls.ScrollableControl, C1.Util.Localization.ICustomLocalizer, IFormattableView, ISupportInitialize
    {
        #region Drawing

        private void DrawGrid(PaintEventArgs e)
        {
            var g = e.Graphics;

            // With no rows or no columns there are no cells to place, so the whole client area
            // gets the empty-area background and nothing else is drawn.
            if (Rows.Count == 0 || Cols.Count == 0)
            {
                CellStyle s = Styles[CellStyleEnum.EmptyArea];
                g.FillRectangle(s.BackColorBrush, base.ClientRectangle);
                return;
            }

            // set up for themed headers...
            _themedRowHeaders = _themedColHeaders = false;
            // Themed headers are only turned on while XP theming is enabled. Auto themes both
            // header kinds only when the border style is XpThemes; any other setting themes only
            // the header kinds it names.
            if (XpTheme.Enabled)
            {
                switch (_themedHeaders)
                {
                    case ShowThemedHeadersEnum.Auto:
                        if (BorderStyle == BorderStyleEnum.XpThemes)
                            _themedRowHeaders = _themedColHeaders = true;
                        break;
                    case ShowThemedHeadersEnum.Rows:
                        _themedRowHeaders = true;
                        break;
                    case ShowThemedHeadersEnum.Columns:
                        _themedColHeaders = true;
                        break;
                    case ShowThemedHeadersEnum.Both:
                        _themedRowHeaders = _themedColHeaders = true;
                        break;
                }
            }

            // Each flag is set when the selected header style defines any element of its own.
            _invColHeaders = Styles.SelectedColumnHeader.DefinedElements != DefinedElement.None;
            _invRowHeaders = Styles.SelectedRowHeader.DefinedElements != DefinedElement.None;

            // SkipBrush holds the normal background brush only when double buffering is on and the
            // control back color equals the Normal style back color; otherwise it is null. It
            // stays set only while scrollable rows are drawn and is cleared before fixed rows are
            // drawn.
            SkipBrush = DoubleBuffer && this.BackColor == this.Styles.Normal.BackColor ? Styles.Normal.BackColorBrush : null;

            // physical rows must be identified (now normal and fixed
            // frozen rows are considered fixed)...
            int fxFrozenRows = Rows.Fixed + Rows.Frozen;
            // Fixed and frozen rows are drawn in a separate pass, so the scrollable pass starts
            // below them. Example: Fixed 1, Frozen 2, TopRow 1 gives firstRow 3; TopRow 5 gives 5.
            int firstRow = Math.Max(fxFrozenRows, this.TopRow);
            int lastRow = Math.Min(this.BottomRow, Rows.Count - 1);

            // draw regular cells...
            Region gClip = g.Clip;
            // Scrollable rows are drawn first so the fixed rows drawn next paint over any overlap.
            for (int r = firstRow; r <= lastRow; r++)
            {
                DrawRow(e, r);
            }
            // DrawRow changes the clip for each row, so the clip saved before the loop is put back
            // here.
            g.Clip = gClip;
            gClip.Dispose();
            SkipBrush = null;

            // draw fixed cells...
            for (int r = 0; r < fxFrozenRows; r++)
            {
                DrawRow(e, r);
            }

            // Fixed footer rows are drawn last, after the fixed header rows, each by its own row
            // index.
            if (this.Footers.HasFixed)
            {
                foreach (var row in this.Footers.Rows)
                {
                    DrawRow(e, row.Index);
                }
            }

            // calculate bottom blank area...
            Rectangle cellsBounds = base.ClientRectangle;
            // The display rectangle of the last cell marks where cell content ends; its Right and
            // Bottom set the edges of the blank areas.
            Rectangle rc = GetCellRectDisplay(Rows.Count - 1, Cols.Count - 1, false, false);
            // show hidden columns
            if (_gridModel.ShowHiddenColumns && Rows.Count > 0)
            {
                // The hidden-column masks run from the top down to the bottom of the last cell,
                // first for the visible scrollable columns and then for every fixed and frozen
                // column. A LeftCol or RightCol of -1 means no scrollable column is in view, so
                // that loop is skipped.
                var from = LeftCol;
                var to = RightCol;
                if (from > -1 && to > -1)
                {
                    for (int column = from; column <= to; column++)
                    {
                        DrawHiddenMask(e, column, rc.Bottom);
                    }
                }
                var fxFrozenColumns = Cols.Fixed + Cols.Frozen;
                for (int c = 0; c < fxFrozenColumns; c++)
                {
                    DrawHiddenMask(e, c, rc.Bottom);
                }
            }

            // Example: a 500x300 client area whose last cell ends at Right 400 and Bottom 200
            // gives a bottom strip (0, 200, 500, 100). The right strip is (400, 0, 100, 200) in
            // left-to-right layout. In right-to-left layout it runs from 0 to the left edge of the
            // last cell.
            Rectangle rcBottom = new Rectangle(
                0,
                rc.Bottom,
                cellsBounds.Width,
                cellsBounds.Bottom - rc.Bottom);

            Rectangle rcRight = new Rectangle(
                Rtl ? 0 : rc.Right,
                0,
                Rtl ? rc.X : cellsBounds.Right - rc.Right,
                rc.Bottom);
            // The blank areas use the EmptyArea style. A border line is added only when that style
            // has a border brush and a width above zero.
            if (rcBottom.Height > 0 || rcRight.Width > 0)
            {
                var sEmptyArea = Styles[CellStyleEnum.EmptyArea];
                var brushBack = sEmptyArea.BackColorBrush;
                var brushBorder = sEmptyArea.BorderBrush;
                var borderWith = sEmptyArea.Border.Width;
                if (rcRight.Width > 0)
                {
                    g.FillRectangle(brushBack, rcRight);
                    if (brushBorder != null && borderWith > 0)
                    {
                        var dir = sEmptyArea.Border.Direction;
                        // Border direction None or Vertical draws a line along the inner edge of
                        // the right strip. It is made one border width taller than rc.Bottom so it
                        // meets the horizontal line at the corner.
                        if (dir == BorderDirEnum.None || dir == BorderDirEnum.Vertical)
                        {
                            int pos = Rtl ? rcRight.Right : rcRight.X;
                            g.FillRectangle(brushBorder, pos, 0, borderWith, rc.Bottom + borderWith);
                        }
                    }
                }
                if (rcBottom.Height > 0)
                {
                    g.FillRectangle(brushBack, rcBottom);
                    if (brushBorder != null && borderWith > 0)
                    {
                        var dir = sEmptyArea.Border.Direction;
                        // The horizontal line runs along the top of the bottom strip and leaves
                        // out the width of the right strip. In right-to-left layout it starts at
                        // the left edge of the last cell.
                        if (dir == BorderDirEnum.None || dir == BorderDirEnum.Horizontal)
                        {
                            g.FillRectangle(brushBorder, Rtl ? rc.X : 0 , rc.Bottom, cellsBounds.Width - rcRight.Width, borderWith);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Draws one row in two passes: scrollable columns clipped to the area
        /// BuildScrollableRectangle returns, then the fixed and frozen columns without that clip.
        /// Rows past the end, rows with zero display height and grids with no columns are skipped.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void DrawRow(PaintEventArgs e, int row)
        {
            // check if row is valid
            if (row >= this.Rows.Count)
                return;

            // check if it must be painted
            if (this.Cols.Count == 0 || this.Rows[row].HeightDisplay == 0)
                return;

            // clip region for "real" columns
            // (fixed cols processed afterwards to be painted over scrollable)
            Region oldClip = e.Graphics.Clip;
            // The clip is narrowed to the scrollable rectangle so scrollable cells cannot paint
            // into the area where the fixed columns go.
            e.Graphics.IntersectClip(this.BuildScrollableRectangle(1, 0));

            var from = LeftCol;
            var to = RightCol;
            // LeftCol or RightCol of -1 means no scrollable column is in view, so only the fixed
            // columns are drawn.
            if (from > -1 && to > -1)
            {
                for (int col = from; col <= to; col++)
                {
                    DrawCell(e, row, col);
                }
            }
            e.Graphics.Clip = oldClip;
            oldClip.Dispose(); // 324034

            // fixed cols: since performance is not too important here, always use normal rendering (ignore SkipBrush)
            var skipBrush = this.SkipBrush;
            // SkipBrush is cleared for the fixed columns and restored at the end, so the
            // scrollable cells of later rows still see it.
            if (skipBrush != null)
                this.SkipBrush = null;

            int frozenCols = Cols.Fixed + Cols.Frozen;
            for (int col = 0; col < frozenCols; col++)
            {
                DrawCell(e, row, col);
            }
            // The watermark is drawn only on the new row and only while that row is not in the
            // selection. It spans the scrollable rectangle horizontally, taking its top and height
            // from the row's first cell.
            if (!string.IsNullOrEmpty(NewRowWatermark))
            {
                if (Rows[row].IsNew)
                {
                    if (!Selection.ContainsRow(row))
                    {
                        Rectangle rc1 = GetCellRectDisplay(row, 0);
                        Rectangle rc2 = GetScrollableRectangle(false);
                        rc2.Y = rc1.Y;
                        rc2.Height = rc1.Height;
                        Styles.NewRow.Render(e.Graphics, rc2, NewRowWatermark);
                    }
                }
            }
            // restore skipBrush variable
            this.SkipBrush = skipBrush;
        }

        /// <summary>
        /// Collects what one cell needs, such as text, image, check state, display style, search
        /// highlight and sparkline data, and passes it to the internal DrawCell overload. It always
        /// returns the column it was given, whether or not anything was drawn.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual int DrawCell(PaintEventArgs e, int row, int col)
        {
            Rectangle rc = GetCellRectDisplay(row, col);
            Rectangle rcClip = base.ClientRectangle;
            // Cells with zero width, cells lying wholly outside the client area horizontally, and
            // cells outside the current clip are not drawn.
            if (rc.Width == 0 || rc.Left > rcClip.Right || rc.Right < rcClip.Left)
                return col;

            if (e.Graphics.IsVisible(rc) == false)
                return col;

            Image img;
            CheckEnum chk;
            string str = GetDataDisplay(row, col, out img, out chk);
            var s = GetStyleDisplay(row, col);
            int startSearchIndex = -1;
            // startSearchIndex comes back through the out parameter together with the part of the
            // text to highlight for the current search.
            string search = GetSearchDisplay(str, row, col, out startSearchIndex);
            Sparkline sparkline = null;
            // This is Sparkline Display Work
            if (Cols[col].ShowSparkline)
            {
                sparkline = Cols[col].Sparkline;
                sparkline.Data = this.GetData(row, col);                
            }            
            DrawCell(e.Graphics, row, col, s, rc, str, search, startSearchIndex, img, chk, sparkline);
            return col;
        }

        /// <summary>
        /// Draws a cell's body and its extras. A cell with a sparkline that is not being edited and
        /// is not in a fixed row is drawn as the sparkline body alone. Every other cell goes
        /// through the full path: editor button space, check image, body, frozen edges, focus
        /// rectangle and editor button, in that order, so each item paints over the one before it.
        /// </summary>
        internal void DrawCell(System.Drawing.Graphics g, int row, int col, C1.Win.FlexGrid.Util.Styles.Style s, Rectangle rc, string str, string search, int startSearchIndex, System.Drawing.Image img, CheckEnum chk, Sparkline sparkline)
        {
            if (sparkline == null || this.IsCellEditing(row, col) || this.Rows.IsFixed(row))
            {
                EditorTypeEnum et = EditorTypeEnum.None;
                bool cursor = IsCellCursor(row, col);
                Rectangle rcEditButton = Rectangle.Empty;
                Rectangle rcFocus = rc;
                // Button-style editors take a strip from the cell, so the body rectangle is
                // narrowed by the button width. In right-to-left layout the button sits on the
                // left and the body is shifted right. rcFocus keeps the full rectangle for drawing
                // the button.
                if (ShowCellEditorButtons(row, col) && CellHasEditor(row, col))
                {
                    et = EditHandler.GetEditorType(row, col);
                    if (et == EditorTypeEnum.DropDown ||
                        et == EditorTypeEnum.PopUp ||
                        et == EditorTypeEnum.PopEdit ||
                        et == EditorTypeEnum.DatePicker ||
                        et == EditorTypeEnum.DatePickerNullable
                        )
                    {
                        //handles the case when DefaultValue is assigned to a new row. The cell editor should remain shown.
                        if (cursor != IsCellCursor(row, col))
                        {
                            Invalidate();
                            return;
                        }
                        rcEditButton = EditHandler.GetButtonRect(rc, s);
                        rc.Width -= rcEditButton.Width;
                        if (Rtl)
                        {
                            rc.X += rcEditButton.Width;
                        }
                    }
                }
                // A check image takes the place of the cell image. For cells treated as check
                // boxes the text is dropped, so only the box is shown.
                Image imgCheck = GetCheckImage(chk, s);
                if (imgCheck != null)
                {
                    img = imgCheck;
                    if (IsCellCheckBox(row, col))
                        str = null;
                }
                DrawCellBody(g, row, col, s, rc, str, search, startSearchIndex, img, null);
                DrawFrozenEdges(g, row, col, rc);
                DrawFocusedCellRectangle(g, row, col, s, rc, img);
                DrawCellEditorButton(g, row, col, s, rcFocus, rcEditButton, et);

                // When the focused cursor cell has no active editor and editing is not on request
                // only, the editor is started here. If that succeeds, the control is invalidated
                // and drawing stops so the next paint shows the editor.
                if (cursor && Focused && _editHandler.Editor == null && GetEditOption(EditFlags.EditOnRequest) == false)
                {
                    // we get here after current cell changes (e.g. when tabbing / tracking with arrow keys)
                    _editHandler.EnsureEditorActive();
                    if (_editHandler.Editor != null)
                    {
                        Invalidate();
                        return;
                    }
                }
            }
            else
            {
                //This part is when there is sparkline and also the row is not fixed and the cell is not edit mode
                DrawCellBody(g, row, col, s, rc, str, search, startSearchIndex, img, sparkline);
            }
        }

        /// <summary>
        /// Draws the focus rectangle only for the cursor cell of a focused grid, only when the
        /// focus style is not None, and never on fixed cells. The rectangle is shrunk to the
        /// style's content area. For tree cells wider than the minimum glyph size it is further
        /// reduced to the text area past the indent, so the outline lines are not boxed.
        /// </summary>
        private void DrawFocusedCellRectangle(Graphics g, int row, int col, Util.Styles.Style s, Rectangle rc, Image img)
        {
            if (IsCellCursor(row, col) && Focused && _focusRect != FocusRectEnum.None)
            {
                if (!IsCellFixed(row, col))
                {
                    rc = s.GetContentRectangle(rc);
                    int indent = _gridModel.Tree.GetCellIndent(row, col);
                    if (indent > 0)
                    {
                        if (rc.Width > c_minimumGlyphImageSize)
                        {
                            rc = s.GetTextRectangle(rc, img);
                            if (!Rtl) rc.X += indent;
                            rc.Width -= indent;
                        }
                    }
                    DrawFocusRect(g, rc, _focusRect);
                }
            }
        }

        /// <summary>
        /// Draws nothing unless DrawCell reserved a button strip. The style border is first
        /// rendered over the whole cell. Check boxes and any unlisted editor type then draw no
        /// button. Drop-down and date pickers draw a combo button only while the cell is not being
        /// edited. Pop-up editors draw a plain button showing CellButtonImage, or "..." when no
        /// image is set.
        /// </summary>
        private void DrawCellEditorButton(Graphics g, int row, int col, Util.Styles.Style s, Rectangle rc, Rectangle rcBtn, EditorTypeEnum et)
        {
            if (rcBtn.Width > 0)
            {
                ButtonState bs = (_flatStyle ? ButtonState.Flat : 0);
                s.Render(g, rc, string.Empty, null, RenderFlags.Border);
                switch (et)
                {
                    case EditorTypeEnum.Checkbox:
                        break;
                    default:
                        return;
                    case EditorTypeEnum.DropDown:
                    case EditorTypeEnum.DatePicker:
                    case EditorTypeEnum.DatePickerNullable:
                        if (IsCellEditing(row, col))
                            return;
                        DrawComboButton(g, rcBtn, bs);
                        break;
                    case EditorTypeEnum.PopUp:
                    case EditorTypeEnum.PopEdit:
                        DrawButton(g, rcBtn, bs);
                        Util.Styles.Style s1 = GridModel._glyphStyle;
                        if (CellButtonImage != null)
                        {
                            s1.Render(g, rcBtn, CellButtonImage);
                        }
                        else
                        {
                            s1.Render(g, rcBtn, "...");
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Draws the one-pixel lines that separate frozen rows and columns from the scrolling part,
        /// using the EmptyArea border brush.
        /// </summary>
        internal void DrawFrozenEdges(System.Drawing.Graphics g, int row, int col, System.Drawing.Rectangle rc)
        {
            if (Rows.Frozen > 0)
            {
                int r = Rows.Fixed + Rows.Frozen - 1;
                // The scan goes back past hidden frozen rows but never below Rows.Fixed, so the
                // line goes under the last visible frozen row. The line is one pixel wider than
                // the cell so it meets the next column's line.
                while (!Rows[r].Visible && r > Rows.Fixed) { r--; }
                if (row == r)
                {
                    CellStyle _es = Styles[CellStyleEnum.EmptyArea];
                    if (_es.BorderBrush != null)
                        g.FillRectangle(_es.BorderBrush, rc.X, rc.Bottom - 1, rc.Width + 1, 1);
                }
            }
            if (Cols.Frozen > 0)
            {
                int c = Cols.Fixed + Cols.Frozen - 1;
                // The same backward scan for columns. The line sits on the right pixel of the cell
                // in left-to-right layout and on its left edge in right-to-left layout.
                while (!Cols[c].Visible && c > Cols.Fixed) { c--; }
                if (col == c)
                {
                    CellStyle _es = Styles[CellStyleEnum.EmptyArea];
                    if (_es.BorderBrush != null)
                    {
                        int pos = Rtl ? rc.X : rc.Right - 1;
                        g.FillRectangle(_es.BorderBrush, pos, rc.Y, 1, rc.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Light draws one dotted rectangle and Heavy draws a second one a pixel inside it. Solid
        /// uses the Highlight back color. Width and height are reduced by one there because a GDI+
        /// outline covers one pixel more than the rectangle size. Inset and Raised draw 3D borders,
        /// and None draws nothing.
        /// </summary>
        void DrawFocusRect(Graphics g, Rectangle rc, FocusRectEnum focus)
        {
            switch (focus)
            {
                case FocusRectEnum.Light:
                    ControlPaint.DrawFocusRectangle(g, rc);
                    break;
                case FocusRectEnum.Heavy:
                    ControlPaint.DrawFocusRectangle(g, rc);
                    rc.Inflate(-1, -1);
                    ControlPaint.DrawFocusRectangle(g, rc);
                    break;
                case FocusRectEnum.Solid:
                    rc.Width--;
                    rc.Height--;
                    using (Pen p = new Pen(Styles.Highlight.BackColor))
                        g.DrawRectangle(p, rc);
                    break;
                case FocusRectEnum.Inset:
                    C1.Util.Win.Win32.DrawBorder3D(g, rc, Border3DStyle.SunkenInner);
                    break;
                case FocusRectEnum.Raised:
                    C1.Util.Win.Win32.DrawBorder3D(g, rc, Border3DStyle.RaisedOuter);
                    break;
            }
        }

        /// <summary>
        /// Gives user code a chance to change or take over a cell before it is drawn. Owner draw
        /// applies when DrawMode is OwnerDraw or when a renderer exists. CellFormatting runs first
        /// and owner draw second, and both receive the same event arguments. A handler that sets
        /// Handled stops all further drawing of the cell; otherwise the text, image and style from
        /// the arguments are used.
        /// </summary>
        internal void DrawCellBody(Graphics g, int row, int col, C1.Win.FlexGrid.Util.Styles.Style s, Rectangle rc, string str, string search, int startSearchIndex, Image img, Sparkline sparkline)
        {
            var r = GetRenderer();

            bool ownerDraw = (_drawMode == DrawModeEnum.OwnerDraw) || (r != null);
            // RTEDIT133 added support for CellFormatting event for user defined code to be able to format a cell.
            // example: Change appearance if cell value changed or show big text which doesn't fit in the cell. Etc.
            if (ownerDraw || this.IsCellFormatting)
            {
                // user can change cell appearance (background, foreground, etc) and content (text, image)
                CellStyle cs = new CellStyle(s);    // 97595
                // The arguments carry a new CellStyle built from the display style, so handlers
                // change this one cell's look through it.
                OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(this, g, row, col, cs, rc, str, search, startSearchIndex, img, sparkline);

                // call event
                if (this.IsCellFormatting)
                {
                    this.OnCellFormatting(e);
                }

                // call consumer ownerdraw
                if (ownerDraw)
                {
                    OnOwnerDrawCellInternal(e);
                }

                // check whether handled
                if (e.Handled)
                    return;

                // get content, show it
                str = e.Text;
                img = e.Image;
                s = e.StyleDisplay;
            }
            DrawCellBase(g, row, col, s, rc, str, search, startSearchIndex, img, DrawCellFlags.All, sparkline);
        }
        /// <summary>
        /// The _inOwnerDraw flag is set only while handlers run. The grid's own OwnerDrawCell event
        /// is raised only in OwnerDraw mode. The renderer is called only if that event did not
        /// handle the cell and the call is not a measuring pass.
        /// </summary>
        internal void OnOwnerDrawCellInternal(OwnerDrawCellEventArgs e)
        {
            // check grid's owner draw
            _inOwnerDraw = true;
            if (DrawMode == DrawModeEnum.OwnerDraw)
            {
                OnOwnerDrawCell(e);
            }
            // check renderer's
            if (!e.Handled && !e.Measuring)
            {
                C1FlexGridRenderer r = GetRenderer();
                if (r != null)
                {
                    r.OnDrawCell(this, e);
                }
            }
            _inOwnerDraw = false;
        }

        /// <summary>
        /// Shorter overload with no search highlight and no sparkline; it passes null and -1 for
        /// them.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal void DrawCellBase(Graphics g, int row, int col, C1.Win.FlexGrid.Util.Styles.Style s, Rectangle rc, string str, Image img, DrawCellFlags flags)
        {
            DrawCellBase(g, row, col, s, rc, str, null, -1, img, flags, null);
        }

        /// <summary>
        /// Chooses how the cell content is laid out. Sparkline cells go straight to StyleRender.
        /// Other cells are drawn as the outline button bar, as a tree node with indent, as content
        /// with glyphs, or as plain content, checked in that order.
        /// </summary>
        internal void DrawCellBase(Graphics g, int row, int col, C1.Win.FlexGrid.Util.Styles.Style s, Rectangle rc, string str, string search, int startSearchIndex, Image img, DrawCellFlags flags, Sparkline sparkline)
        {
            if (sparkline == null)
            {
                // While the cell is being edited its content is left out, so the editor control is
                // not drawn over old text.
                if (this.IsCellEditing(row, col)) flags &= ~DrawCellFlags.Content;

                // Footer rows have no tree width, so they never get outline lines or the button
                // bar.
                int treeWidth = !Rows[row].IsFooter ? this.Tree.TreeWidth(col) : 0;
                // The button bar is drawn in row 0 only, and only when there are fixed rows, the
                // column has tree width and the ButtonBar tree flag is set.
                if (row == 0 && Rows.Fixed > 0 && treeWidth > 0 && _gridModel.Tree.IsFlagSet(TreeStyleFlags.ButtonBar))
                {
                    DrawButtonBar(g, row, col, s, flags, rc, str, img);
                    return;
                }

                if (treeWidth > 0 && rc.Width > c_minimumGlyphImageSize)
                {
                    if (row >= Rows.Fixed || SubtotalPosition == SubtotalPositionEnum.None)
                    {
                        Node node = Rows[row].Node;
                        if (node != null && node.Level >= 0)
                        {
                            // The left padding grows by one indent per level plus one; for example
                            // level 1 with Indent 16 adds 32 pixels. The text is drawn past the
                            // outline, the padding is set back, and then the node lines and button
                            // are drawn in the indent area.
                            int outlineWidth = (node.Level + 1) * _gridModel.Tree.Indent;
                            var fmt = (System.Drawing.Printing.Margins)s.GetAttribute("Padding");
                            fmt.Left += outlineWidth;
                            StyleRender(g, row, col, s, rc, str, search, startSearchIndex, img, flags, null);
                            fmt.Left -= outlineWidth;
                            _gridModel.Tree.DrawNode(this, g, rc, node, row);
                            return;
                        }
                    }
                }

                // The sort glyph goes to the top of the cell when ShowSortPosition is Top, or when
                // it is Auto and filtering is allowed. Otherwise it sits beside the right glyphs.
                bool sortGlyphAtTop = ShowSortPosition == ShowSortPositionEnum.Top || (ShowSortPosition == ShowSortPositionEnum.Auto && AllowFiltering);

                Image glyphLeft = null;
                Image glyphRight = null;
                Image glyphSort = null;
                Image glyphExpression = null;
                if (this.GetCellGlyphs(row, col, rc, out glyphLeft, out glyphRight, out glyphSort, out glyphExpression))
                {
                    // The padding is widened by each glyph's width so the text does not run under
                    // the glyphs, then set back from the clone after rendering. In right-to-left
                    // layout the left and right paddings swap roles. The expression glyph widens
                    // the right padding only in left-to-right layout, and a top sort glyph takes
                    // no padding.
                    var fmt = (System.Drawing.Printing.Margins)s.GetAttribute("Padding");
                    var fmtO = (System.Drawing.Printing.Margins)fmt.Clone();
                    if (glyphLeft != null)
                    {
                        if (Rtl)
                        {
                            fmt.Right += glyphLeft.Width;
                        }
                        else
                        {
                            fmt.Left += glyphLeft.Width;
                        }
                    }
                    if (glyphRight != null)
                    {
                        if (Rtl)
                        {
                            fmt.Left += glyphRight.Width;
                        }
                        else
                        {
                            fmt.Right += glyphRight.Width;
                        }
                    }
                    if (glyphSort != null && !sortGlyphAtTop)
                    {
                        fmt.Right += glyphSort.Width;
                    }
                    if (glyphExpression != null && !Rtl)
                    {
                        fmt.Right += glyphExpression.Width;
                    }
                    StyleRender(g, row, col, s, rc, str, search, startSearchIndex, img, flags, null);

                    fmt.Left = fmtO.Left;
                    fmt.Right = fmtO.Right;

                    C1.Win.FlexGrid.Util.Styles.Style s1 = C1.Win.FlexGrid.GridModel._glyphStyle;

                    if (glyphLeft != null)
                    {
                        Rectangle r = rc;
                        r.Width = glyphLeft.Width;
                        s1.Render(g, r, glyphLeft);
                        r.X += glyphLeft.Width;
                    }
                    // The right glyph fills a strip of its own width along the right edge of the
                    // cell.
                    if (glyphRight != null)
                    {
                        Rectangle r = rc;
                        r.X = r.Right - glyphRight.Width;
                        r.Width = glyphRight.Width;
                        s1.Render(g, r, glyphRight);
                        r.Width = 0;
                    }
                    // expression toggle displays IN BASE DIRECTION!
                    if (glyphExpression != null)
                    {
                        Rectangle r = rc;
                        if (Rtl)
                            r.X += glyphLeft != null ? glyphLeft.Width : 4;
                        else
                            r.X = r.Right - (glyphRight != null ? glyphRight.Width : 0) - glyphExpression.Width;
                        r.Width = glyphExpression.Width;
                        s1.Render(g, r, glyphExpression);
                        r.Width = 0;
                    }
                    // sort and/or filter indicator
                    if (glyphSort != null)
                    {
                        Rectangle r = rc;
                        if (sortGlyphAtTop)
                        {
                            r.Height = glyphSort.Height;
                            s1.Render(g, r, glyphSort);
                        }
                        else
                        {
                            if (Rtl)
                            {
                                r.X += glyphLeft != null ? glyphLeft.Width : 4;
                                r.Width = glyphSort.Width;
                                s1.Render(g, r, glyphSort);
                            }
                            else
                            {
                                // Example: a cell at X 100 and width 80 (Right 180), a 16-pixel
                                // sort glyph, no right glyph and no expression glyph give X = 180
                                // - 16 - 4 = 160. The 4-pixel gap is used only when there is no
                                // right glyph.
                                r.X = r.Right - glyphSort.Width - (glyphRight != null ? glyphRight.Width : 4) - (glyphExpression != null ? glyphExpression.Width : 0);
                                r.Width = glyphSort.Width;
                                s1.Render(g, r, glyphSort);
                            }
                        }
                    }
                    return;
                }
            }
            StyleRender(g, row, col, s, rc, str, search, startSearchIndex, img, flags, sparkline);
        }

        /// <summary>
        /// Draws the outline button bar: one button per outline level plus one more, then the cell
        /// content in the space left over. Example: MaxNodeLevel 2 gives max 3, so buttons "1",
        /// "2", "3" and "*" are drawn, four buttons matching total.
        /// </summary>
        internal void DrawButtonBar(System.Drawing.Graphics g, int row, int col, Util.Styles.Style s, DrawCellFlags flags, System.Drawing.Rectangle rc, string str, System.Drawing.Image img)
        {
            Util.Styles.Style style = null;
            Rectangle rcItem = Rectangle.Empty;

            // draw outline buttons for each level
            string str0 = string.Empty;
            Image img0 = null;

            int max = _gridModel._rows.MaxNodeLevel + 1;
            int total = max + 1;  // for ALL
            // Without themed column headers, the whole cell background is painted once here, only
            // when no renderer exists and the Background flag is set. The flag is then removed so
            // the buttons and the rest of the row do not paint it again.
            if (!_themedColHeaders)
            {
                if (GetRenderer() == null)
                {
                    if ((flags & DrawCellFlags.Background) != 0)
                    {
                        StyleRender(g, row, col, s, rc, null, null, -1, null, DrawCellFlags.Background, null);
                    }
                }
                flags = flags & ~DrawCellFlags.Background;
            }

            for (int i = 0; i <= max; i++)
            {
                style = s;
                rcItem = this.Tree.GetButtonRect(rc, i, Rtl);
                str0 = i != max ? string.Format("{0}", i + 1) : "*";
                img0 = null;

                // call ownerdraw
                if (this._drawMode == DrawModeEnum.OwnerDraw)
                {
                    OwnerDrawOutlineButtonEventArgs e = new OwnerDrawOutlineButtonEventArgs(this, g, row, col, i, new CellStyle(style.Clone()), rcItem, str0, img0);
                    OnOwnerDrawOutlineButton(e);
                    if (e.Handled)
                        continue;
                    // get style, text, and image
                    style = e.StyleDisplay;
                    str0 = e.Text;
                    img0 = e.Image;
                }

                DrawOutlineButton(g, row, col, style, rcItem, str0, img0, flags);
            }

            // draw rest of row
            if (_themedColHeaders)
            {
                // clear rightmost button area
                int w = rcItem.Width * total;
                if (!Rtl) rc.X += w;
                rc.Width -= w;

                // draw themed header background
                if ((flags & DrawCellFlags.Background) != 0)
                {
                    int state = GetHeaderThemeState(row, col);
                    DrawHeader(g, rc, state);
                }
                if ((flags & DrawCellFlags.Content) != 0)
                {
                    s.Render(g, rc, str, img, RenderFlags.Content);
                }
            }
            else
            {
                var sflags = (RenderFlags)flags;

                // clear rightmost button area
                int w = rcItem.Width * total;
                if (!Rtl) rc.X += w;
                rc.Width -= w;

                s.Render(g, rc, str, img, sflags);
            }
        }

        /// <summary>
        /// With themed column headers the button gets a themed header background and the style
        /// draws only the content. Otherwise the style draws whatever the flags ask for.
        /// </summary>
        internal void DrawOutlineButton(System.Drawing.Graphics g, int row, int col, Util.Styles.Style s, Rectangle rc, string str, Image img, DrawCellFlags flags)
        {
            if (_themedColHeaders)
            {
                if ((flags & DrawCellFlags.Background) != 0)
                {
                    int state = GetHeaderThemeState(row, col);
                    DrawHeader(g, rc, state);
                }
                if ((flags & DrawCellFlags.Content) != 0)
                {
                    s.Render(g, rc, str, img, RenderFlags.Content);
                }
            }
            else
            {
                RenderFlags _flags = (RenderFlags)flags;
                s.Render(g, rc, str, img, _flags);
            }
        }

        /// <summary>
        /// Sends the cell to the style renderer. When no external renderer exists and the cell lies
        /// in a themed header row or column, the themed header replaces the style's background and
        /// border, and those flags are cleared so the style does not paint over it. The last
        /// argument is true only for the first row of fixed footers.
        /// </summary>
        internal void StyleRender(Graphics g, int row, int col, C1.Win.FlexGrid.Util.Styles.Style s, Rectangle rc, string str, string search, int startSearchIndex, Image img, DrawCellFlags flags, Sparkline sparkline)
        {
            // draw themed headers, external renderer takes precedence
            if (GetRenderer() == null)
            {
                bool isThemedRow = _themedColHeaders && (row < Rows.Fixed);
                bool isThemedCol = _themedRowHeaders && (col < Cols.Fixed);
                if (isThemedRow || isThemedCol)
                {
                    if ((flags & (DrawCellFlags.Background | DrawCellFlags.Border)) != 0)
                    {
                        DrawHeader(g, rc, GetHeaderThemeState(row, col));
                        flags &= ~(DrawCellFlags.Background | DrawCellFlags.Border);
                    }
                }
            }

            s.Render(g, rc, str, search, startSearchIndex, img, (RenderFlags)flags, sparkline, this.Footers.Fixed && this.Footers.Rows.IndexOf(this.Rows[row]) == 0);
        }

        /// <summary>
        /// Returns the theme state for a header cell: 3 for a hovered fixed corner cell and 1 for
        /// one not hovered. Other cells get 2 when hovered and 1 otherwise, negated for cells in
        /// fixed columns. Example: a fixed-column cell in a scrollable row that is not hovered gets
        /// -1.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual int GetHeaderThemeState(int row, int col)
        {
            bool hover = (HotTrack.Y == row && HotTrack.X == col);
            if (row < Rows.Fixed && col < Cols.Fixed)
            {
                return hover ? 3 : 1;
            }
            else
            {
                int state = hover ? 2 : 1;
                return col >= Cols.Fixed ? state : -state;
            }
        }

        /// <summary>
        /// Overload for callers that do not need the expression glyph; that glyph is fetched and
        /// dropped.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal virtual bool GetCellGlyphs(int row, int col, Rectangle rc, out Image glyphLeft, out Image glyphRight, out Image glyphSort)
        {
            Image glyphExpression;
            return GetCellGlyphs(row, col, rc, out glyphLeft, out glyphRight, out glyphSort, out glyphExpression);
        }

        /// <summary>
        /// Collects up to four glyphs for a cell and returns true if any were found. Cells 10
        /// pixels high or less get none. The left glyph is taken in priority order: error info,
        /// then detail toggle, then new-row mark, then data cursor. Each later check runs only
        /// while no left glyph has been found. In right-to-left layout the left and right glyphs
        /// are swapped before they are returned.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        virtual internal bool GetCellGlyphs(int row, int col, Rectangle rc, out Image glyphLeft, out Image glyphRight, out Image glyphSort, out Image glyphExpression)
        {
            Image imgSort = null;
            glyphExpression = null;
            glyphSort = glyphLeft = glyphRight = imgSort;
            if (rc.Height <= 10)
                return false;

            glyphLeft = GetErrorInfoImage(row, col, ref rc);
            glyphRight = GetFilterImage(row, col, ref rc);
            glyphExpression = GetExpressionImage(row, col, ref rc);
            glyphSort = GetSortImage(row, col);
            glyphLeft = GetDetailImage(row, col, ref rc, glyphLeft);
            glyphLeft = GetNewRowImage(row, col, ref rc, glyphLeft);
            glyphLeft = GetDBCursor(row, col, ref rc, glyphLeft);

            bool bRet = (glyphLeft != null || glyphRight != null ||
                glyphSort != null || glyphExpression != null);
            if (bRet && Rtl)
            {
                SwapImages(ref glyphLeft, ref glyphRight);
            }

            return bRet;
        }

        /// <summary>
        /// Prefers the error provider's icon and falls back to the built-in ErrorInfo glyph. When
        /// an icon is found, the editor bounds are adjusted so an open editor does not cover it.
        /// </summary>
        private Image GetErrorInfoImage(int row, int col, ref Rectangle rc)
        {
            Image glyphLeft = null;

            if (_showErrors && (GetErrorInfo(row, col) != null))
            {
                glyphLeft = GetC1ErrorProviderIconImage(row, col, ref rc, true);
                if (glyphLeft == null)
                {
                    glyphLeft = AddGlyph(row, col, ref rc, GlyphEnum.ErrorInfo, true);
                }
            }
            if (glyphLeft != null)
            {
                UpdateEditorPostionForErrorInfo(row, col, glyphLeft.Width);
            }

            return glyphLeft;
        }

        /// <summary>
        /// Only an editor whose validation failed is moved. It is narrowed by the icon width plus
        /// 4, so a 16-pixel icon takes 20 pixels, and it moves right by that amount in
        /// left-to-right layout.
        /// </summary>
        private void UpdateEditorPostionForErrorInfo(int rowIndex, int columnIndex, int errorImageWidth)
        {
            if (IsCellEditing(rowIndex, columnIndex) && _editorValidationFailedReason != EditorValidationFailedReason.None)
            {
                Rectangle editorRect = this.GetCellRectEditor(rowIndex, columnIndex);
                int extraWidth = errorImageWidth + 4;

                editorRect.Width = editorRect.Width - extraWidth;
                if (!Rtl) editorRect.X += extraWidth;

                (Editor as IC1EmbeddedEditor)?.C1EditorUpdateBounds(editorRect);
            }
        }

        private Image GetSortImage(int row, int col)
        {
            Image imgSort = null;
            int iPos = -1;
            // The loop keeps going after a match, so iPos ends up as the last index where this
            // column appears in the sorted-column list.
            for (int i = 0; i < _gridModel.LastSortedColumns.Count; i++)
            {
                if (Cols[col] == _gridModel.LastSortedColumns[i])
                {
                    iPos = i;
                }
            }
            // A sort glyph is shown only when sort positions are shown, the column is sorted,
            // there are fixed rows and the cell is in the visible glyph row. Ascending takes
            // priority if both direction flags are set.
            if (ShowSortPosition != ShowSortPositionEnum.None && iPos != -1
                && Rows.Fixed > 0 && row == Rows.GetGlyphRow() && Rows.GlyphVisible)
            {
                SortFlags sort = _gridModel.LastSortedColumns[iPos].Sort;
                if ((sort & (SortFlags.Ascending | SortFlags.Descending)) != 0)
                {
                    GlyphEnum eglyph = ((sort & SortFlags.Ascending) != 0) ?
                        GlyphEnum.SortAsc : GlyphEnum.SortDesc;
                    CellStyle s = GetCellStyleDisplay(row, col);
                    imgSort = Glyphs.GetIconImage(eglyph, s);
                }
            }

            return imgSort;
        }

        private Image GetFilterImage(int row, int col, ref Rectangle rc)
        {
            Image glyphRight = null;

            // Filter glyphs appear only in the glyph row while glyphs are visible, and only when
            // the filter handler returns a glyph other than None.
            if (row == Rows.GetGlyphRow() && Rows.GlyphVisible)
            {
                GlyphEnum eglyph = _filterHandler.GetFilterGlyph(row, col);
                if (eglyph != GlyphEnum.None)
                {
                    glyphRight = AddGlyph(row, col, ref rc, eglyph, true);
                }
            }

            return glyphRight;
        }

        private Image GetExpressionImage(int row, int col, ref Rectangle rc)
        {
            Image glyphExpression = null;

            // The expression editor glyph uses the same glyph-row rule and is added only for
            // columns whose expression can be edited.
            if (row == Rows.GetGlyphRow() && Rows.GlyphVisible)
            {
                if (_gridModel.ExpressionHelper.IsColumnExpressionEditable(col))
                {
                    glyphExpression = AddGlyph(row, col, ref rc, GlyphEnum.ExpressionEditor, true);
                }
            }

            return glyphExpression;
        }

        private Image GetNewRowImage(int row, int col, ref Rectangle rc, Image glyphLeft)
        {
            // The new-row mark goes in column 0 only when there are fixed columns, the row has the
            // New flag, no earlier left glyph was found and the cell is wider than the minimum
            // glyph size.
            if (glyphLeft == null && col == 0 && Cols.Fixed > 0 && (Rows[row]._flags & RowColFlags.New) != 0 &&
                rc.Width > c_minimumGlyphImageSize)
            {
                glyphLeft = AddGlyph(row, col, ref rc, GlyphEnum.DBAdd, true);
            }

            return glyphLeft;
        }

        internal virtual Image GetDBCursor(int row, int col, ref Rectangle rc, Image glyphLeft)
        {
            // The data cursor mark goes in column 0 of the current row under the same conditions,
            // and only when showing the cursor is turned on.
            if (glyphLeft == null && col == 0 && Cols.Fixed > 0 && this._showCursor && row == Row && rc.Width > c_minimumGlyphImageSize)
            {
                glyphLeft = AddGlyph(row, col, ref rc, GlyphEnum.DBCursor, true);
            }

            return glyphLeft;
        }

        private Image GetDetailImage(int row, int col, ref Rectangle rc, Image glyphLeft)
        {
            // Only rows of type RowWithDetails get a detail toggle, showing the collapsed or
            // expanded glyph to match the row state.
            if (glyphLeft == null && col == 0 && Cols.Fixed > 0 && rc.Width > c_minimumGlyphImageSize)
            {
                RowWithDetails rwd = Rows[row] as RowWithDetails;
                if (rwd != null)
                {
                    if (rwd.Collapsed)
                    {
                        glyphLeft = AddGlyph(row, col, ref rc, GlyphEnum.DetailCollapsed, true);
                    }
                    else
                    {
                        glyphLeft = AddGlyph(row, col, ref rc, GlyphEnum.DetailExpanded, true);
                    }
                }
            }
            return glyphLeft;
        }

        private void SwapImages(ref Image glyphLeft, ref Image glyphRight)
        {
            Image tmp = glyphLeft;
            glyphLeft = glyphRight;
            glyphRight = tmp;
        }
        #endregion

        #region Special Styles
        /// <summary>
        /// Nullable color backed by _dBCursorColor; null means no color has been assigned.
        /// </summary>
        protected Color? DBCursorColor
        {
            get { return _dBCursorColor; }
            set { _dBCursorColor = value; }
        }
        #endregion
    }
}
