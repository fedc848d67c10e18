/*
 * Parses an HTML table into a GridPanel that is always this element's first child, placing each
 * td/th cell in the grid at the next row and column not covered by an earlier span. Parse first
 * reads the open tag through ParseOpenTag, which moves sizing and most styling onto the grid and
 * sets cell padding and collapse mode. Parse then builds default cell styles and walks the row and
 * cell tags. HtmlCell reads its own rowspan, colspan and size attributes once it has been placed
 * in the grid. When borders collapse, a final pass trims the shared edges of the cells.
 */
using System;
using System.Collections;
using System.Drawing;

namespace C1.Framework.Html
{
    /// <summary>
    /// Represents a table element.
    /// </summary>
    internal class HtmlTable : HtmlDiv
    {
        /// <summary>
        /// Set from the cellpadding attribute in ParseOpenTag, which runs before Parse builds the
        /// default cell styles that read it.
        /// </summary>
        private int _cellPadding = 0;

        /// <summary>
        /// An Inherit value is resolved by the BorderCollapse getter and is never returned as is.
        /// </summary>
        private Css.BorderCollapse _borderCollapse;

        /// <summary>
        /// The same locked instance is assigned to every table at the start of ParseOpenTag, before
        /// base parsing applies the tag's attributes.
        /// </summary>
        private static Style _defaultStyle;

        static HtmlTable()
        {
            // Tables and cells accept the same inline attributes, and rows use this list too
            // through ParseRowStyle.
            _inlineAtts = new string[]
            {
                "align", "dir", "bgcolor", "border", "bordercolor", "width", "height"
            };
            _defaultStyle = Css.CreateNewStyle();
            _defaultStyle.BorderBrush = SystemBrushes.Control;
            _defaultStyle.Border = Thickness.Empty;
            _defaultStyle.Locked = true;
        }

        /// <summary>
        ///Initializes a new instance of the <see cref="HtmlTable">HtmlTable</see> class.
        /// </summary>
        public HtmlTable()
        {
            // The grid must be child 0 because the Table getter reads Children[0]. A spacing of 2
            // holds until a cellspacing attribute replaces it or collapse sets it to 0.
            Children.Add(new GridPanel());
            Table.CellSpacing = 2;
        }

        /// <summary>
        /// Gets or sets the border collapse setting. 
        /// </summary>
        public Css.BorderCollapse BorderCollapse
        {
            get
            {
                // Inherit takes the setting of the nearest enclosing HtmlTable, which may recurse
                // further up. With no enclosing table it becomes Separate, so a nested table set
                // to Inherit inside a Collapse table reports Collapse.
                if (_borderCollapse == Css.BorderCollapse.Inherit)
                {
                    Element parentTable = GetParentOfType(typeof(HtmlTable));
                    if (parentTable != null)
                        return ((HtmlTable)parentTable).BorderCollapse;
                    return Css.BorderCollapse.Separate;
                }
                return _borderCollapse;
            }
            set { _borderCollapse = value; }
        }

        /// <summary>
        /// Gets the table.
        /// </summary>
        public GridPanel Table
        {
            // Returns null if child 0 is not a GridPanel.
            get { return Children[0] as GridPanel; }
        }

        /// <summary>
        /// Parses a file containing HTML from in parser input stream.
        /// </summary>
        /// <param name="parser">Parser that contains the HTML text.</param>
        public override void Parse(HtmlParser parser)
        {
            // ParseOpenTag must run before the defaults below are built, because it sets
            // _cellPadding, Table.Style and the collapse mode they depend on.
            parser.StartBlock("table");
            ParseOpenTag(parser);
            parser.Read();

            // Starting at -1 makes the first tr increment the index to row 0. A td that appears
            // before any tr forces row 0 instead.
            int rowIndex = -1;
            int cellIndex = 0;

            // default style
            var cellDefStyle = Css.CreateNewStyle();
            cellDefStyle.VerticalAlignment = Alignment.Center;
            cellDefStyle.HorizontalAlignment = Alignment.Near;
            cellDefStyle.Padding = new Thickness(_cellPadding);

            // Header cells begin bold and centered, while body cells begin near-aligned. Both are
            // vertically centered with the table's cell padding.
            var headerDefStyle = new Hashtable();
            headerDefStyle[Css.StyleAttribute.FontBold] = true;
            Style headerCellDefStyle = Css.GetNewStyle(null, this, headerDefStyle);
            headerCellDefStyle.VerticalAlignment = Alignment.Center;
            headerCellDefStyle.HorizontalAlignment = Alignment.Center;
            headerCellDefStyle.Padding = new Thickness(_cellPadding);

            if (this.Table.Style != null)
            {
                // A visible top border on the table gives every default cell a 1-pixel border in
                // the table's border brush.
                if (this.Table.Style.Border.Top > 0)
                {
                    cellDefStyle.Border = new Thickness(1);
                    cellDefStyle.BorderBrush = this.Table.Style.BorderBrush;
                    headerCellDefStyle.Border = new Thickness(1);
                    headerCellDefStyle.BorderBrush = this.Table.Style.BorderBrush;
                }
            }

            Style rowStyle = null;
            Style headerRowStyle = null;

            // Read once here, after ParseOpenTag may have set it from the tag's CSS.
            bool collapse = BorderCollapse == Css.BorderCollapse.Collapse;

            while (!parser.EndOfFile())
            {
                // If there is a caption and we're in row 0, colspan all columns of the row
                if (parser.Tag == "caption" && rowIndex < 0 &&
                    cellIndex == 0 && Table.Parent is HtmlTable &&
                    Table.Parent.Parent is HtmlDiv)
                {
                    // A caption is handled only before any row or cell has been read. It is placed
                    // outside the table, in the div that contains this table.
                    bool bottomAlign = false;
                    HtmlDiv parent = Table.Parent.Parent as HtmlDiv;
                    // idx is the position of the parent's current last child, so the caption is
                    // inserted just before that child. For an empty parent idx is 0.
                    int idx = Math.Max(0, parent.Children.Count - 1);
                    foreach (DictionaryEntry entry in parser.Attributes)
                    {
                        if (entry.Key.ToString().ToLower() == "align")
                        {
                            bottomAlign = entry.Value.ToString().ToLower().Equals("bottom");
                        }
                    }
                    var caption = new HtmlParagraph();
                    caption.Style = new Style();
                    caption.Style.HorizontalAlignment = Alignment.Center;
                    caption.Parse(parser);

                    // align="bottom" appends the caption after everything in the parent. Any other
                    // value inserts it at idx.
                    if (bottomAlign)
                    {
                        // Put the caption after the table
                        ((HtmlDiv)Table.Parent.Parent).Children.Add(caption);
                    }
                    else
                    {
                        parent.Children.Insert(idx, caption);
                    }
                }
                else if (parser.Tag == "tr")
                {
                    // Grows the grid until the new row index exists.
                    rowIndex++;
                    cellIndex = 0;
                    while (Table.Rows.Count <= rowIndex)
                        Table.Rows.Add();

                    // Each tr yields two styles, built from the body and header defaults with this
                    // row's attributes and CSS applied. Every following cell in the row starts
                    // from the one that matches its tag.
                    rowStyle = ParseRowStyle(parser, cellDefStyle);
                    headerRowStyle = ParseRowStyle(parser, headerCellDefStyle);
                    parser.Read();
                    parser.SkipWhitespace();
                }
                else if (parser.Tag == "/tr")
                {
                    parser.Read();
                    parser.SkipWhitespace();
                }
                else if (parser.Tag == "td" || parser.Tag == "th")
                {
                    if (rowIndex < 0)
                        rowIndex = 0;

                    // Skips columns occupied by a rowspan or colspan from an earlier cell.
                    while (IsSpannedOver(rowIndex, cellIndex))
                        cellIndex++;

                    HtmlDiv cell;
                    if (parser.Tag == "td")
                    {
                        cell = new HtmlCell(false);
                        // Under collapse each cell gets its own copy, because the trimming pass
                        // below writes Border on each cell's style. Shared instances would let one
                        // cell's trimming change its neighbours.
                        cell.Style = collapse && rowStyle != null ? rowStyle.Clone() : rowStyle;
                    }
                    else
                    {
                        cell = new HtmlCell(true);
                        cell.Style = collapse && headerRowStyle != null ? headerRowStyle.Clone() : headerRowStyle;
                    }

                    if (rowStyle != null && rowStyle.EnforceRtl)
                        cell.RightToLeft = rowStyle.RightToLeft;

                    // Changes are made on a clone so the shared row style stays intact. nowrap
                    // turns word wrapping off, and any other attribute set turns it on.
                    if (cell.Style != null && parser.Attributes.Count > 0)
                    {
                        Style s = cell.Style.Clone();
                        s.WordWrap = !parser.Attributes.ContainsKey("nowrap");

                        var tmpAttributeValue = parser.Attributes["valign"] as string;
                        if (tmpAttributeValue != null)
                        {
                            // Unrecognised valign values leave the vertical alignment unchanged.
                            switch (tmpAttributeValue.ToString().ToLower())
                            {
                                case "top":
                                    s.VerticalAlignment = Alignment.Near;
                                    break;
                                case "middle":
                                case "baseline":
                                    s.VerticalAlignment = Alignment.Center;
                                    break;
                                case "bottom":
                                    s.VerticalAlignment = Alignment.Far;
                                    break;
                            }
                        }
                        cell.Style = s;
                    }

                    // The cell is attached to the grid before it parses, so HtmlCell.ParseOpenTag
                    // can find its GridPanel, GridRow and column index.
                    Table[rowIndex, cellIndex].Element = cell;
                    cell.Parse(parser);
                    if (HasChildren)
                    {
                        // For this we need to measure only the ParagraphElements.
                        // i.e. measure only the text and widths
                        int maxWidth = GetMaxWidth(cell, Table.Columns[cellIndex].Width);
                        if (Table.Columns[cellIndex].Width != maxWidth)
                        {
                            Table.Columns[cellIndex].MinWidth = maxWidth;
                        }
                    }

                    // Reads the span after parsing, since HtmlCell sets it. colspan 3 at column 1
                    // moves the next cell to column 4.
                    cellIndex += Table[rowIndex, cellIndex].ColSpan;
                }
                else
                {
                    if (parser.IsDivEnd)
                    {
                        // Compares the end tag from its second character, past the '/', with
                        // "table", ignoring case. Only a matching end tag is consumed, and any
                        // other closing tag is left for an outer element.
                        if (String.Compare(parser.Tag, 1, Tag, 0, Tag.Length, true) == 0)
                            parser.Read();
                        break;
                    }
                    // Any other tag is skipped.
                    parser.Read();
                }
            }

            if (collapse)
            {
                Table.CellSpacing = 0;
                // ry and cx are the last row and column indexes.
                int ry = Table.Rows.Count - 1;
                int cx = Table.Columns.Count - 1;
                // Each flag is true when the table has no border on that side. A table with no
                // style leaves all four flags false, which is treated like a bordered table.
                bool tl = false, tt = false, tr = false, tb = false;
                if (Table.Style != null)
                {
                    Thickness b = Table.Style.Border;
                    tl = b.Left == 0;
                    tt = b.Top == 0;
                    tr = b.Right == 0;
                    tb = b.Bottom == 0;
                }
                for (int y = 0; y < Table.Rows.Count; y++)
                {
                    for (int x = 0; x < Table.Columns.Count; x++)
                    {
                        var el = Table[y, x].Element;
                        // Cells covered by a span have no element and are skipped.
                        if (el == null || el.Style == null)
                            continue;
                        Style s = el.Style;
                        Thickness b = s.Border;
                        // Every cell keeps its left and top edges, except on the first column or
                        // row when the table has its own border there. Right and bottom edges
                        // survive only on the last column or row of a borderless table. In a
                        // borderless 2x2 table, cell (0,0) keeps left and top, while cell (1,1)
                        // keeps all four.
                        int l = (x == 0 && !tl) ? 0 : b.Left;
                        int t = (y == 0 && !tt) ? 0 : b.Top;
                        int r = (x == cx && tr) ? b.Right : 0;
                        int bo = (y == ry && tb) ? b.Bottom : 0;
                        s.Border = new Thickness(l, t, r, bo);
                    }
                }
            }
            parser.FinishBlock("table");
        }

        /// <summary>
        /// Returns the largest of maxWidth and the widths of all text items found recursively under
        /// panel, so the result never drops below the value passed in.
        /// </summary>
        internal static int GetMaxWidth(BasePanel panel, int maxWidth)
        {
            foreach (var d in panel.Children)
            {
                if (d is ParagraphElement.ItemTextElement)
                {
                    var textItem = d as ParagraphElement.ItemTextElement;
                    if (textItem.Width > 0)
                    {
                        maxWidth = Math.Max(maxWidth, textItem.Width);
                    }
                    else
                    {
                        // Text without a fixed width is measured against a throwaway 5x5 bitmap's
                        // Graphics, which is disposed after each item.
                        using (var bitmap = new Bitmap(5, 5))
                        {
                            using (var g = Graphics.FromImage(bitmap))
                            {
                                Size s = textItem.Measure(g, textItem.Text);
                                maxWidth = Math.Max(maxWidth, s.Width);
                            }
                        }
                    }
                }
                else if (d is BasePanel)
                {
                    maxWidth = GetMaxWidth(d as BasePanel, maxWidth);
                }
            }
            return maxWidth;
        }

        #region Properties & Overrides

        /// <summary>
        /// Gets a value indicating the tag associated with the element, e.g. "div".
        /// </summary>
        public override string Tag
        {
            get { return "table"; }
        }

        /// <summary>
        /// Determines if the Div can nest another Div with tag <paramref name="nestedDivTag">HTML Tag</paramref>.
        /// In the child elements end tags are optional, so rows, cells can be started without having to start 
        /// a new table and new row.
        /// </summary>
        public override bool CanNestDiv(string nestedDivTag)
        {
            // Returns false for every tag, because rows and cells are consumed directly by the
            // Parse loop.
            return false;
        }

        private static string[] _inlineAtts;
        protected override string[] InlineAttributes
        {
            get { return _inlineAtts; }
        }

        protected override void ParseOpenTag(HtmlParser parser)
        {
            // The locked default style is the starting point that base parsing builds on.
            this.Style = _defaultStyle;

            base.ParseOpenTag(parser);

            if (Style != null)
            {
                Alignment align = Style.HorizontalAlignment;
                // The parsed style moves to the grid and the table element's own style is cleared.
                // A horizontal alignment other than Near or NotSet is then kept in a new style, so
                // the table element can still position the grid.
                Table.Style = Style.Clone();
                if (Style.EnforceRtl)
                    Table.RightToLeft = Style.RightToLeft;
                Style = null;

                if (align != Alignment.Near && align != Alignment.NotSet)
                {
                    Style = Css.CreateNewStyle(); Style.HorizontalAlignment = align;
                }
            }

            // Explicit sizes move to the grid, and the element's own size is reset to -1.
            if (!AutoWidth)
            {
                Table.Width = Width;
                Width = -1;
            }

            if (!AutoHeight)
            {
                Table.Height = Height;
                Height = -1;
            }

            string val = parser.Attributes["cellspacing"] as string;
            if (val != null)
            {
                // Negative values are clamped to 0.
                Table.CellSpacing = Math.Max(0, Css.ParseUnitPixels(val));
            }

            val = parser.Attributes["cellpadding"] as string;
            if (val != null)
            {
                _cellPadding = Math.Max(0, Css.ParseUnitPixels(val));
            }

            // border-collapse is taken from the CSS that applies to the current tag.
            object o = parser.GetStyleAttribute(parser.Tag, Css.StyleAttribute.BorderCollapse);
            if (o != null)
                BorderCollapse = (Css.BorderCollapse)o;
        }

        private Style ParseRowStyle(HtmlParser parser, Style tableCellStyle)
        {
            Style s = tableCellStyle;
            // Inline attributes are applied first and CSS rules second, so CSS wins where both set
            // a value.
            s = parser.ParseTagInlineStyle(s, this, InlineAttributes);
            s = parser.ParseTagStyle(s, this);
            return s;
        }

        /// <summary> 
        /// Returns true if there is a other cell spanning over that cell.
        /// </summary>
        /// <param name="row">The row that contains the cell.</param>
        /// <param name="col">the column that contains the cell.</param>
        /// <returns></returns>
        private bool IsSpannedOver(int row, int col)
        {
            // A cell at (r, c) covers rows r through r+rowSpan-1 and columns c through
            // c+colSpan-1. Only rows and columns up to the queried ones are scanned, because a
            // span cannot start after the cell it covers. Rows without spans are skipped.
            for (int r = 0; r < Table.Rows.Count; r++)
            {
                if (r > row)
                    break;
                GridRow rowi = Table.Rows[r];
                if (!rowi.HasSpans)
                    continue;
                for (int c = 0; c < Table.Columns.Count; c++)
                {
                    if (c > col)
                        break;

                    int rowSpan = rowi.GetCellSpan(c, true);
                    int colSpan = rowi.GetCellSpan(c, false);
                    if (rowSpan > 1 || colSpan > 1)
                    {
                        // For example, a cell at (0,1) with rowspan 2 gives maxRow 1 and minCol 1.
                        // A query for (1,1) then returns true, while (0,1) is the span's own
                        // origin and does not count.
                        int maxRow = r + rowSpan - 1;
                        int minCol = c + colSpan - 1;
                        if (maxRow >= row && minCol >= col)
                        {
                            if (r != row || c != col)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// A td or th cell that takes its row and column from its position in the enclosing grid and
    /// records its spans and size there.
    /// </summary>
    internal class HtmlCell : HtmlDiv
    {
        // Largest spans that HTML gives meaning to.
        private const int MaxRowSpan = 65534;
        private const int MaxColSpan = 1000;

        private bool _headerCell;
        public HtmlCell(bool headerCell)
        {
            _headerCell = headerCell;
        }

        public override string Tag
        {
            get { return _headerCell == false ? "td" : "th"; }
        }

        public override bool CanNestDiv(string nestedDivTag)
        {
            // Returns false for row and cell tags and true for all others.
            return nestedDivTag != "tr" && nestedDivTag != "td" && nestedDivTag != "th";
        }

        private static string[] _inlineAtts = new string[]
        {
            "align", "dir", "bgcolor", "border", "bordercolor", "width", "height"};
        protected override string[] InlineAttributes
        {
            get { return _inlineAtts; }
        }
        protected override void ParseOpenTag(HtmlParser parser)
        {
            base.ParseOpenTag(parser);

            // Requires that HtmlTable.Parse has already attached this cell to a grid row.
            var grid = (GridPanel)GetParentOfType(typeof(GridPanel));
            var row = (GridRow)GetParentOfType(typeof(GridRow));
            int ri = row.Index;
            int ci = row.Children.IndexOf(this);


            int span = 0;
            Hashtable t = parser.Attributes;
            var value = t["rowspan"] as string;
            // Non-numeric and non-positive spans are ignored, and larger ones are capped. For
            // example, colspan="2000" becomes 1000.
            if (value != null && int.TryParse(value, out span) && span > 0)
            {
                grid[ri, ci].RowSpan = Math.Min(span, MaxRowSpan);
            }

            value = t["colspan"] as string;
            if (value != null && int.TryParse(value, out span) && span > 0)
            {
                grid[ri, ci].ColSpan = Math.Min(span, MaxColSpan);
            }
            if (Style != null)
            {
                // A width or height on the cell is written to the whole column or row, so a later
                // cell in the same column or row overwrites an earlier value.
                if (Style.Width > -1) grid.Columns[ci].Width = Style.Width;
                if (Style.Height > -1) grid.Rows[ri].Height = Style.Height;
                if (Style.EnforceRtl)
                    RightToLeft = Style.RightToLeft;
            }
        }
    }
}
