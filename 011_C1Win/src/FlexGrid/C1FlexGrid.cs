namespace C1.Win.FlexGrid
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using C1.Framework;
    using C1.Win.FlexGrid.Util;
    using C1.Win.FlexGrid.Util.Dragger;
    using C1.Win.FlexGrid.Util.Searching;
    using C1.Win.FlexGrid.Util.Serializers;
    using C1.Win.FlexGrid.Util.Styles;
    using C1.Win.Themes.Shared;
    using Style = C1.Win.FlexGrid.Util.Styles.Style;

    /// <summary>
    /// Represents a full-featured data grid with outline trees, cell merging, and many other advanced features.
    /// </summary>
    [C1Description("C1FlexGrid", "Represents a full-featured data grid with outline trees, cell merging, and many other advanced features.")]
    [ComVisible(true)]
    [Docking(DockingBehavior.Ask)]
    [ToolboxBitmap(typeof(C1FlexGrid), "C1FlexGrid.png")]
    [Designer("C1.Win.FlexGrid.Design.C1FlexGridDesigner, C1.Win.FlexGrid.5.Design, Version=5.0.20203.468")]
    public class C1FlexGrid : C1FlexGridBase, IC1ThemeControl
    {
        #region ** object model
        private AllowMergingEnum _allowMerging = AllowMergingEnum.None;
        AllowMergingEnum _allowMergingFixed = AllowMergingEnum.Default;
        /// <summary>
        /// Sparse table keyed by Point (X = column, Y = row) that caches merged ranges per cell. It
        /// is stored as a list of rows, each a list of columns, and grows on demand. Keys, Values,
        /// Remove and enumeration all throw NotSupportedException, so callers may only index, Add,
        /// Contains and Clear it.
        /// </summary>
        internal class MergedRangeDictionary : System.Collections.ArrayList, System.Collections.IDictionary
        {
            /// <summary>
            /// Gets or sets the element with the specified key.
            /// </summary>
            /// <param name="key">key (must be a Point)</param>
            /// <returns>merged range or null</returns>
            object System.Collections.IDictionary.this[object key]
            {
                get
                {
                    // The key must be a Point; any other type throws InvalidCastException from the
                    // unboxing cast.
                    Point p = (Point)key;
                    // Out-of-range or negative coordinates read as null instead of throwing, so a
                    // miss and an absent entry look the same to the caller.
                    if (p.Y >= this.Count || p.Y < 0)
                        return null;
                    System.Collections.ArrayList subRow = this[p.Y] as System.Collections.ArrayList;
                    if (subRow == null || p.X >= subRow.Count || p.X < 0)
                        return null;
                    return subRow[p.X];
                }
                set
                {
                    Point p = (Point)key;
                    // Negative coordinates are silently ignored on write, so storing a range that
                    // starts at -1 caches nothing for those cells.
                    if (p.X < 0 || p.Y < 0)
                        return;
                    // Pads the outer list with null rows until index p.Y exists. Memory grows with
                    // the largest row index written, not with the number of entries.
                    for (; p.Y >= Count; ) Add(null);
                    System.Collections.ArrayList subRow = (System.Collections.ArrayList)this[p.Y];
                    // Padding rows are null, so the row list is created the first time a cell in
                    // that row is written.
                    if (subRow == null)
                        this[p.Y] = subRow = new System.Collections.ArrayList();
                    for (; p.X >= subRow.Count; ) subRow.Add(null);
                    subRow[p.X] = value;
                }
            }

            void System.Collections.IDictionary.Add(object key, object value)
            {
                ((System.Collections.IDictionary)this)[key] = value;
            }

            bool System.Collections.IDictionary.Contains(object key)
            {
                // Because Contains tests for a non-null value, storing null for a key makes
                // Contains return false.
                return ((System.Collections.IDictionary)this)[key] != null;
            }

            void System.Collections.IDictionary.Remove(object key)
            {
                throw new System.NotSupportedException();
            }

            bool System.Collections.IDictionary.IsFixedSize
            {
                get { return false; }
            }

            bool System.Collections.IDictionary.IsReadOnly
            {
                get { return false; }
            }

            System.Collections.ICollection System.Collections.IDictionary.Keys
            {
                get { throw new System.NotSupportedException(); }
            }

            System.Collections.ICollection System.Collections.IDictionary.Values
            {
                get { throw new System.NotSupportedException(); }
            }

            System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
            {
                throw new System.NotSupportedException();
            }
        }

        #region ** fields
        Point _lastScrollPosition;
        /// <summary>
        /// Created lazily by MergedRanges and used only by the Custom merge mode.
        /// </summary>
        internal CellRangeCollection _mergedRanges = null;
        /// <summary>
        /// Cache of computed merged ranges: every cell a range covers maps to the same CellRange
        /// instance. Any change to data, layout, styles or merge settings must clear it, otherwise
        /// stale spans are drawn.
        /// </summary>
        private System.Collections.IDictionary _mergeTable = new MergedRangeDictionary();
        #endregion

        internal CellLabelControl CellLabelControl
        {
            get { return _cellLabelControl; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="C1FlexGrid"/> class.
        /// </summary>
        public C1FlexGrid()
        {
            // a refused grid releases the window its base constructor made, so nothing paints it
            try { C1.Util.Licensing.ProviderInfo.Validate(typeof(C1FlexGrid), this); }
            catch { Dispose(); throw; }
            Initialize();
        }

        private Font _font;
        private Font _themedFont;

        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        public override Font Font
        {
            get { return _font != null ? _font : base.Font; }
            set { if (!object.Equals(_font, value)) { _font = value; OnFontChanged(EventArgs.Empty); } }
        }

        /// <summary>
        /// Resets <see cref="Font"/> to the appropriate value based on the <see cref="C1.Win.Themes.Shared.IC1ThemeControl.Theme"/>.
        /// </summary>
        public override void ResetFont()
        {
            base.ResetFont();
            // With no theme, setting Font to null makes the getter fall back to base.Font. With a
            // theme, the themed font becomes the current font.
            Font = Theme == null ? null : _themedFont;
        }

        protected bool ShouldSerializeFont()
        {
            // Under a theme, the font is serialized only when it differs from the font the theme
            // supplies.
            return Theme == null ? _font != null : !object.Equals(_font, _themedFont);
        }

        private void ResetThemedFont()
        {
            // Only when the control still shows the themed font is the font reset. A font the user
            // chose is kept and only the themed value is dropped.
            if (object.Equals(Font, _themedFont))
            {
                _themedFont = null;
                ResetFont();
            }
            else
            {
                _themedFont = null;
            }
        }

        internal object Theme
        {
            get;
            set;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void OnBeforeThemeApplied(object newTheme)
        {
            
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object newTheme)
        {
            // The virtual hook runs before Theme is replaced, so overrides can still read the old
            // theme.
            OnBeforeThemeApplied(newTheme);
            Theme = newTheme;
            bool useCompatibleTextRendering;
            
            ColumnContextMenuStrip cms = this.ColumnContextMenuStrip;

            if (newTheme == null)
            {
                if (ThemeScrollBars != null)
                    ThemeScrollBars.ResetScrollBarsStyle();
                if (cms != null)
                    cms.ResetStyles();
                ResetThemedFont();
                //need to reset themed Headers and show BaseHeaders when removing theme
                ShowThemedHeaders = ShowThemedHeadersEnum.None;
                // ReinitStyleContext changes UseCompatibleTextRendering, so the value is saved
                // here and written back afterwards.
                useCompatibleTextRendering = this.UseCompatibleTextRendering;
                Styles.ReinitStyleContext();
                this.UseCompatibleTextRendering = useCompatibleTextRendering;
            }
            else
            {
                C1ThemeProxy proxy = new C1ThemeProxy(this.Theme);
                // The current styles are captured as a string before the style context is rebuilt.
                // They are parsed back in afterwards, so the theme values are layered over the
                // user's styles instead of replacing them.
                string oldstyle = Styles.BuildString(true, true);

                ShowThemedHeaders = ShowThemedHeadersEnum.None;
                useCompatibleTextRendering = this.UseCompatibleTextRendering;
                Styles.ReinitStyleContext();
                this.UseCompatibleTextRendering = useCompatibleTextRendering;
                if (!string.IsNullOrEmpty(oldstyle))
                    Styles.ParseString(oldstyle);

                // Each style is filled only from the theme keys that are present. Attributes the
                // theme leaves out keep the values restored from oldstyle.
                SetStyleFromTheme(Styles[CellStyleEnum.Normal], proxy, "C1FlexGrid\\Styles\\Normal");
                SetStyleFromTheme(Styles[CellStyleEnum.Alternate], proxy, "C1FlexGrid\\Styles\\Alternate");
                SetStyleFromTheme(Styles[CellStyleEnum.Fixed], proxy, "C1FlexGrid\\Styles\\Fixed");
                SetStyleFromTheme(Styles[CellStyleEnum.Highlight], proxy, "C1FlexGrid\\Styles\\Highlight");
                SetStyleFromTheme(Styles[CellStyleEnum.Focus], proxy, "C1FlexGrid\\Styles\\Focus");
                SetStyleFromTheme(Styles[CellStyleEnum.Editor], proxy, "C1FlexGrid\\Styles\\Editor");
                SetStyleFromTheme(Styles[CellStyleEnum.Search], proxy, "C1FlexGrid\\Styles\\Search");
                SetStyleFromTheme(Styles[CellStyleEnum.Frozen], proxy, "C1FlexGrid\\Styles\\Frozen");
                SetStyleFromTheme(Styles[CellStyleEnum.FrozenAlternate], proxy, "C1FlexGrid\\Styles\\FrozenAlternate");
                SetStyleFromTheme(Styles[CellStyleEnum.NewRow], proxy, "C1FlexGrid\\Styles\\NewRow");
                SetStyleFromTheme(Styles[CellStyleEnum.EmptyArea], proxy, "C1FlexGrid\\Styles\\EmptyArea");
                SetStyleFromTheme(Styles[CellStyleEnum.SelectedColumnHeader], proxy, "C1FlexGrid\\Styles\\SelectedColumnHeader");
                SetStyleFromTheme(Styles[CellStyleEnum.SelectedRowHeader], proxy, "C1FlexGrid\\Styles\\SelectedRowHeader");
                SetStyleFromTheme(Styles[CellStyleEnum.GrandTotal], proxy, "C1FlexGrid\\Styles\\GrandTotal");
                SetStyleFromTheme(Styles[CellStyleEnum.Subtotal0], proxy, "C1FlexGrid\\Styles\\Subtotal0");
                SetStyleFromTheme(Styles[CellStyleEnum.Subtotal1], proxy, "C1FlexGrid\\Styles\\Subtotal1");
                SetStyleFromTheme(Styles[CellStyleEnum.Subtotal2], proxy, "C1FlexGrid\\Styles\\Subtotal2");
                SetStyleFromTheme(Styles[CellStyleEnum.Subtotal3], proxy, "C1FlexGrid\\Styles\\Subtotal3");
                SetStyleFromTheme(Styles[CellStyleEnum.Subtotal4], proxy, "C1FlexGrid\\Styles\\Subtotal4");
                SetStyleFromTheme(Styles[CellStyleEnum.Subtotal5], proxy, "C1FlexGrid\\Styles\\Subtotal5");
                SetStyleFromTheme(Styles[CellStyleEnum.FilterEditor], proxy, "C1FlexGrid\\Styles\\FilterEditor");

                CellStyle footerStyle = Styles[CellStyleEnum.Footer];
                string footerPath = "C1FlexGrid\\Styles\\Footer";
                SetStyleFromTheme(footerStyle, proxy, footerPath);

                footerPath += "\\Font";
                // When the footer has no font of its own, it takes a font merged from the theme's
                // partial font settings over the font it already has.
                if (!proxy.HasValue(footerPath))
                    footerStyle.Font = proxy.GetMergedFont(footerPath, footerStyle.Font);

                string normalPath = "C1FlexGrid\\Styles\\Normal\\Font";
                if (proxy.HasValue(normalPath))
                {
                    _themedFont = proxy.GetFont(normalPath);
                }
                else
                {
                    ResetThemedFont();
                    // The merged font is kept as the themed font only when it differs from the
                    // footer font it was built on. Otherwise no themed font is recorded.
                    Font normal = proxy.GetMergedFont(normalPath, footerStyle.Font);
                    if (!object.Equals(normal, footerStyle.Font))
                        _themedFont = normal;
                }

                // The second argument of each tree getter is the fallback used when the theme has
                // no value.
                Tree.Indent = proxy.GetInt("C1FlexGrid\\Tree\\Indent", 13);
                Tree.LineColor = proxy.GetColor("C1FlexGrid\\Tree\\LineColor", Color.DarkGray);
                Tree.LineStyle = proxy.GetEnum<DashStyle>("C1FlexGrid\\Tree\\LineStyle", DashStyle.Dot);
                Image img = proxy.GetImage("C1FlexGrid\\Tree\\NodeImageCollapsed", null);
                Image img2 = proxy.GetImage("C1FlexGrid\\Tree\\NodeImageExpanded", null);
                // Node images are replaced only when the theme supplies them; otherwise the
                // current tree images stay.
                if(img!=null)Tree.NodeImageCollapsed = new C1BitmapIcon { Source = img };
                if (img2 != null) Tree.NodeImageExpanded = new C1BitmapIcon { Source = img2 };

                if (proxy.HasValue("C1FlexGrid\\ImageColors\\DBCursorColor"))
                    DBCursorColor = proxy.GetColor("C1FlexGrid\\ImageColors\\DBCursorColor");
                else
                    DBCursorColor = null;

                this.GridModel.ExpressionHelper.ThemeChanged(newTheme);
                Cols.ThemeChanged(newTheme);
                if (this.ThemeScrollBars != null)
                {
                    // The flags passed here tell the scrollbar styling which bars are forced
                    // visible: vertical for Vertical or Both, horizontal for Horizontal or Both.
                    this.ThemeScrollBars.ApplyScrollBarsStyle(newTheme, "BaseThemeProperties\\ScrollBars",
                        this.ForceScrollBars && (this.ScrollBars == ScrollBars.Vertical || this.ScrollBars == ScrollBars.Both),
                        this.ForceScrollBars && (this.ScrollBars == ScrollBars.Horizontal || this.ScrollBars == ScrollBars.Both));
                }
                if (cms != null)
                    cms.ApplyTheme(newTheme, "C1FlexGrid\\ColumnContextMenu");
            }
        }
        /// <summary>
        /// Set Style from theme.
        /// </summary>
        /// <param name="style">Style to fill theme color.</param>
        /// <param name="tp">ThemeProxy instance.</param>
        /// <param name="path">Path to style.</param>
        private void SetStyleFromTheme(CellStyle style, C1ThemeProxy tp, string path)
        {
            #region style_background
            // Only a solid brush gives a BackColor; other brush kinds leave the current color
            // unchanged.
            ThemeSolidBrush tsk = tp.GetBrush(path + "\\Background") as ThemeSolidBrush;
            if (tsk != null)
                style.BackColor = tsk.Color;


            // Older theme formats nest the image settings under Background and give alignment and
            // scaling as separate keys. Newer formats use BackImage and BackImageLayout directly
            // on the style path.
            if (tp.FormatVersion < ThemeVersions.NewBackgroundsFormatVersion)
            {
                if (tp.HasValue(path + "\\Background\\BackImage"))
                {
                    style.BackgroundImage = tp.GetImage(path + "\\Background\\BackImage");
                }


                // res starts true but is assigned straight away. It ends up true only when a
                // recognized alignment was applied, and scaling is consulted only when it is
                // false.
                bool res = true;
                res = tp.HasValue(path + "\\Background\\BackImageAlignment");
                if (res)
                {
                    string v = tp.GetEnum(path + "\\Background\\BackImageAlignment");
                    switch (v)
                    {
                        case "LeftTop":
                            style.BackgroundImageLayout = ImageAlignEnum.LeftTop;
                            break;
                        case "CenterTop":
                            style.BackgroundImageLayout = ImageAlignEnum.CenterTop;
                            break;
                        case "RightTop":
                            style.BackgroundImageLayout = ImageAlignEnum.RightTop;
                            break;
                        case "LeftCenter":
                            style.BackgroundImageLayout = ImageAlignEnum.LeftCenter;
                            break;
                        case "CenterCenter":
                            style.BackgroundImageLayout = ImageAlignEnum.CenterCenter;
                            break;
                        case "RightCenter":
                            style.BackgroundImageLayout = ImageAlignEnum.RightCenter;
                            break;
                        case "LeftBottom":
                            style.BackgroundImageLayout = ImageAlignEnum.LeftBottom;
                            break;
                        case "CenterBottom":
                            style.BackgroundImageLayout = ImageAlignEnum.CenterBottom;
                            break;
                        case "RightBottom":
                            style.BackgroundImageLayout = ImageAlignEnum.RightBottom;
                            break;
                        default:
                            res = false;
                            break;
                    }
                }
                // Scaling is read only when no alignment key is present or its value is
                // unrecognized, so a valid alignment takes precedence over scaling.
                if (!res && tp.HasValue(path + "\\Background\\BackImageScaling"))
                {
                    string v = tp.GetEnum(path + "\\Background\\BackImageScaling");
                    switch (v)
                    {
                        case "Stretch":
                            style.BackgroundImageLayout = ImageAlignEnum.Stretch;
                            break;
                        case "Tile":
                            style.BackgroundImageLayout = ImageAlignEnum.Tile;
                            break;
                        case "TileStretch":
                            style.BackgroundImageLayout = ImageAlignEnum.TileStretch;
                            break;
                        // These scaling modes have no counterpart in ImageAlignEnum and all map to
                        // Hide. Any unlisted value leaves the layout unchanged.
                        case "TileStretchHorizontal":
                        case "TileStretchVertical":
                        case "Clip":
                        case "Hide":
                        case "Scale":
                            style.BackgroundImageLayout = ImageAlignEnum.Hide;
                            break;
                    }
                }
            }
            else
            {
                if (tp.HasValue(path + "\\BackImage"))
                    style.BackgroundImage = tp.GetImage(path + "\\BackImage");


                if (tp.HasValue(path + "\\BackImageLayout"))
                    style.BackgroundImageLayout = tp.GetEnum<ImageAlignEnum>(path + "\\BackImageLayout", ImageAlignEnum.LeftTop);
            }
            #endregion

            #region style_border
            if (tp.HasValue(path + "\\Border\\Color"))
                style.Border.Color = tp.GetColor(path + "\\Border\\Color");


            if (tp.HasValue(path + "\\Border\\Direction"))
                style.Border.Direction = tp.GetEnum<BorderDirEnum>(path + "\\Border\\Direction", BorderDirEnum.Both);


            if (tp.HasValue(path + "\\Border\\Style"))
                style.Border.Style = tp.GetEnum<BorderStyleEnum>(path + "\\Border\\Style", BorderStyleEnum.Flat);


            if (tp.HasValue(path + "\\Border\\Width"))
            {
                int w = tp.GetInt(path + "\\Border\\Width");
                // Negative border widths from a theme are clamped to 0.
                style.Border.Width = Math.Max(0, w);
            }
            #endregion

            #region style_other
            if (tp.HasValue(path + "\\Display"))
                style.Display = tp.GetEnum<DisplayEnum>(path + "\\Display", DisplayEnum.Stack);

            string fontPath = path + "\\Font";
            if (tp.HasValue(fontPath))
            {
                style.Font = tp.GetFont(fontPath);
            }
            else
            {
                // The font is reset before merging, so partial theme font settings apply on top of
                // the default font rather than on a font left by an earlier theme.
                style.ResetFont();
                Font font = tp.GetMergedFont(fontPath, style.Font);
                if (!object.Equals(font, style.Font))
                    style.Font = font;
            }

            if (tp.HasValue(path + "\\ForeColor"))
                style.ForeColor = tp.GetColor(path + "\\ForeColor");


            if (tp.HasValue(path + "\\ImageAlign"))
                style.ImageAlign = tp.GetEnum<ImageAlignEnum>(path + "\\ImageAlign", ImageAlignEnum.LeftCenter);


            if (tp.HasValue(path + "\\ImageSpacing"))
                style.ImageSpacing = tp.GetInt(path + "\\ImageSpacing");
            

            if (tp.HasValue(path + "\\Margins"))
            {
                Padding td = tp.GetThickness(path + "\\Margins");
                // Padding fields are passed as Margins(left, right, top, bottom), the order the
                // Margins constructor expects, which differs from Padding's left, top, right,
                // bottom.
                style.Margins = new Margins(td.Left, td.Right, td.Top, td.Bottom);
            }


            if (tp.HasValue(path + "\\SearchBackColor"))
                style.SearchBackColor = tp.GetColor(path + "\\SearchBackColor");


            if (tp.HasValue(path + "\\TextAlign"))
                style.TextAlign = tp.GetEnum<TextAlignEnum>(path + "\\TextAlign", TextAlignEnum.GeneralCenter);


            if (tp.HasValue(path + "\\TextDirection"))
                style.TextDirection = tp.GetEnum<TextDirectionEnum>(path + "\\TextDirection", TextDirectionEnum.Normal);


            if (tp.HasValue(path + "\\TextEffect"))
                style.TextEffect = tp.GetEnum<TextEffectEnum>(path + "\\TextEffect", TextEffectEnum.Flat);


            if (tp.HasValue(path + "\\Trimming"))
                style.Trimming = tp.GetEnum<StringTrimming>(path + "\\Trimming", StringTrimming.None);


            if (tp.HasValue(path + "\\WordWrap"))
                style.WordWrap = tp.GetBool(path + "\\WordWrap");
            #endregion
        }

        #endregion

        #region support methods
        /// <summary>
        /// Gets or sets a value indicating how merged cells are defined.
        /// </summary>
        /// <remarks>
        /// For example, adjacent cells having the same values can be merged, merging can be
        /// restricted to the unscrollable parts of the grid, and text can be displayed across
        /// adjacent empty cells.
        /// </remarks>
        [C1Description("AllowMerging", "Gets or sets how cells should be merged.")]
        [DefaultValue(AllowMergingEnum.None)]
        [Browsable(true), C1Category("Behavior")]
        public AllowMergingEnum AllowMerging
        {
            get { return _allowMerging; }
            set
            {
                // Default is not a valid setting for scrollable cells, so it is stored as None.
                if (value == AllowMergingEnum.Default) value = AllowMergingEnum.None;
                // The cache is cleared even when the value does not change.
                _mergeTable.Clear();
                if (_allowMerging != value)
                {
                    _allowMerging = value;
                    base.Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating how merged cells are defined in unscrollable
        /// parts of the grid.
        /// </summary>
        [C1Description("AllowMergingFixed", "Gets or sets how non-scrollable cells should be merged.")]
        [DefaultValue(AllowMergingEnum.Default)]
        [Browsable(true), C1Category("Behavior")]
        public AllowMergingEnum AllowMergingFixed
        {
            get { return _allowMergingFixed; }
            set
            {
                // Unlike AllowMerging, Default is kept here. It means fixed cells use the
                // AllowMerging setting (see GetAllowMerging).
                _mergeTable.Clear();
                if (_allowMergingFixed != value)
                {
                    _allowMergingFixed = value;
                    base.Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets a <see cref="CellRange"/> that represents the merged cell containing
        /// a specified cell.
        /// </summary>
        /// <param name="row">Index of the row containing the cell.</param>
        /// <param name="col">Index of the column containing the cell.</param>
        /// <param name="clip">A value indicating whether to clip the range to the scrollable area.</param>
        /// <returns>A <see cref="CellRange"/> containing the merged cell.</returns>
        /// <remarks>
        /// For example, if you have a merged range from rows 2 to 4 and columns 3 to 5,
        /// the statement <c>flex.GetMergedRange(3, 4)</c> will return a CellRange object
        /// with the following properties: <c>TopRow = 2</c>, <c>BottomRow = 4</c>,
        /// <c>LeftCol = 3</c> and <c>RightCol = 5</c>.
        /// </remarks>
        public virtual CellRange GetMergedRange(int row, int col, bool clip)
        {
            // The merge mode depends on the cell, because fixed cells can use AllowMergingFixed.
            AllowMergingEnum am = GetAllowMerging(row, col);
            if (am == AllowMergingEnum.None)
                return new CellRange(this.GridModel, row, col);
            // Bad coordinates return a single-cell range without being cached.
            if (this.GridModel.IsBadRowCol(row, col))
                return new CellRange(this.GridModel, row, col);
            // search in our cache to save time.
            CellRange merged;
            Point key = new Point(col, row);
            // Every cell of a computed range is cached, so any cell of a range is a cache hit
            // afterwards.
            object cached = _mergeTable[key];
            if (cached != null)
            {
                merged = (CellRange)cached;
                // cached value may not be from this control (e.g. from root grid in case of nested grids)
                // in such a case - clear cache and store the value as locally created
                if (merged._grid != this.GridModel)
                {
                    // The cache is wiped and only this entry is stored again, so entries from
                    // another model do not survive; the range returned still belongs to the other
                    // model.
                    _mergeTable.Clear();
                    _mergeTable[key] = merged;
                }
            }
            else
            {
                // On a miss the range is computed once and stored under every cell it spans. With
                // the 3x3 range in the example above, 9 cache entries share one instance.
                merged = GetMergedRangeInternal(row, col);
                for (int r = merged.r1; r <= merged.r2; r++)
                    for (int c = merged.c1; c <= merged.c2; c++)
                        _mergeTable[new Point(c, r)] = merged;
            }
            // Spill, Nodes and Custom ranges are never clipped to the visible area. The other
            // modes are clipped only when the range starts in the scrollable part, so ranges in
            // fixed or frozen areas stay whole.
            if (clip && am != AllowMergingEnum.Spill && am != AllowMergingEnum.Nodes &&
                am != AllowMergingEnum.Custom)
            {
                // clip against fixed rows
                if (merged.r1 >= Rows.Fixed + Rows.Frozen)
                {
                    // TopRow, BottomRow, LeftCol and RightCol of -1 mean there is no visible
                    // limit, and that side is left unclipped.
                    if (TopRow > -1)
                        merged.r1 = Math.Max(merged.r1, TopRow);
                    if (BottomRow > -1)
                        merged.r2 = Math.Min(merged.r2, BottomRow);
                }
                // clip against fixed cols
                if (merged.c1 >= Cols.Fixed + Cols.Frozen)
                {
                    if (LeftCol > -1)
                        merged.c1 = Math.Max(merged.c1, LeftCol);
                    if (RightCol > -1)
                        merged.c2 = Math.Min(merged.c2, RightCol);
                }
            }
            // If clipping left an inverted range (for example the range lies entirely outside the
            // view), the cache is dropped and the single cell is returned.
            if (!merged.IsValid)
            {
                _mergeTable.Clear();
                merged = new CellRange(this.GridModel, row, col);
            }
            return merged;
        }
        /// <summary>
        /// Gets a <see cref="CellRange"/> that represents the merged cell containing
        /// a specified cell.
        /// </summary>
        /// <param name="row">Index of the row containing the cell.</param>
        /// <param name="col">Index of the column containing the cell.</param>
        /// <returns>A <see cref="CellRange"/> containing the merged cell.</returns>
        /// <remarks>
        /// For example, if you have a merged range from rows 2 to 4 and columns 3 to 5,
        /// the statement <c>flex.GetMergedRange(3, 4)</c> will return a CellRange object
        /// with the following properties: <c>TopRow = 2</c>, <c>BottomRow = 4</c>,
        /// <c>LeftCol = 3</c> and <c>RightCol = 5</c>.
        /// </remarks>
        public CellRange GetMergedRange(int row, int col)
        {
            return GetMergedRange(row, col, false);
        }
        // subroutine
        CellRange GetMergedRangeInternal(int row, int col)
        {
            CellRange merged = new CellRange(this.GridModel, row, col);
            // A cell that merges in neither direction is returned as itself before the mode is
            // examined.
            if (!merged.IsValid || (!MergeCol(row, col) && !MergeRow(row, col)))
                return merged;
            AllowMergingEnum am = GetAllowMerging(row, col);

            if (am == AllowMergingEnum.Custom)
            {
                if (_mergedRanges != null)
                {
                    int i = _mergedRanges.IndexOf(row, col);
                    // In Custom mode only user-defined ranges count; a cell not covered by any of
                    // them stays single.
                    if (i > -1) merged = _mergedRanges[i];
                }
                return merged;
            }
            // Spill measures the text to decide how far it spreads. Nodes spreads over every empty
            // cell to the right without measuring.
            if (am == AllowMergingEnum.Spill)
                return GetSpillRange(merged, true);
            if (am == AllowMergingEnum.Nodes)
                return GetSpillRange(merged, false);
            // FixedOnly merges nothing in scrollable cells.
            if (am == AllowMergingEnum.FixedOnly && !this.GridModel.IsCellFixed(row, col))
                return merged;
            return GetDefaultMergedRange(merged, true, true);
        }
        #region ** Merging public members
        /// <summary>
        /// Gets a <see cref="CellRangeCollection"/> containing the list of <see cref="CellRange"/> objects defining the
        /// grid's merged ranges. This collection is populated if <see cref="C1.Win.FlexGrid.C1FlexGrid.AllowMerging"/> property is <see cref="C1.Win.FlexGrid.AllowMergingEnum.Custom"/>.
        /// </summary>
        [Browsable(false)]
        public CellRangeCollection MergedRanges
        {
            get
            {
                if (_mergedRanges == null)
                    _mergedRanges = new CellRangeCollection(this);
                return _mergedRanges;
            }
        }
        #endregion
        #region ** Merging worker routines
        /// <summary>
        /// Merges cells with equal values, first vertically and then horizontally. The result is
        /// always a rectangle, because a horizontal merge is tried only when the vertical merge
        /// stayed one row high.
        /// </summary>
        CellRange GetDefaultMergedRange(CellRange rg, bool vert, bool horz)
        {
            // # what we'll do here is expand one row - then expand all the other rows 
            // accordingly. this guarantees a continuous range.
            int r0 = rg.r1;
            int c0 = rg.c1;
            object o0 = GetData(r0, c0);

            // special case: if we have an empty cell and no custom comparer, don't merge
            if (CustomComparer == null && IsEmpty(o0, r0, c0))
                return rg;

            RowCollection rows = Rows;
            // expand row range
            if (MergeCol(r0, c0) && !rows[rg.r1].IsNode && vert)
            {
                // ... remove scrollable display limits... but stay inside the scrollable area
                int frozen = rows.Fixed;
                int tr = frozen + rows.Frozen; // top row of scrollable range
                // The range grows only within the band of its start row: fixed, frozen or
                // scrollable rows. A merge never crosses into another band. For example, with
                // Fixed=1 and Frozen=2, row 2 can merge only with rows 1 to 2.
                if (r0 < frozen)
                    rg = MergeVert(rg, 0, frozen - 1, o0);	// use fixed rows
                else if (r0 < tr)
                    rg = MergeVert(rg, frozen, tr - 1, o0);	// use frozen rows
                else
                    rg = MergeVert(rg, tr, rows.Count - 1, o0);

                // check restrictions
                if (rg.r2 > rg.r1 && c0 > 0 && c0 != this.Cols.Fixed && RestrictCols(r0, c0))
                {
                    CellRange left = new CellRange(this.GridModel, r0, c0 - 1);
                    // The left cell's span is computed vertically only and recursively, so each
                    // column checks the one before it all the way to column 0.
                    left = GetDefaultMergedRange(left, true, false);
                    if (rg.r1 < left.r1) rg.r1 = left.r1;
                    if (rg.r2 > left.r2) rg.r2 = left.r2;
                }
            }

            // expand column range (only if it's not a multi-row range)
            if (rg.r1 == rg.r2 && MergeRow(r0, c0) && horz)
            {
                // remove scrollable display limits... but stay inside the scrollable area
                int frozen = this.Cols.Fixed;
                int lc = frozen + this.Cols.Frozen;	// left column of scrollable range
                if (c0 < frozen)
                    rg = MergeHorz(rg, 0, frozen - 1, o0); // use fixed cols
                else if (c0 < lc)
                    rg = MergeHorz(rg, frozen, lc - 1, o0); // use frozen cols
                else
                    rg = MergeHorz(rg, lc, this.Cols.Count - 1, o0);

                // check restrictions
                if (rg.c2 > rg.c1 && r0 > 0 && r0 != Rows.Fixed && RestrictRows(r0, c0))
                {
                    CellRange above = (CellRange)GetMergedRange(r0 - 1, c0);
                    if (rg.c1 < above.c1) rg.c1 = above.c1;
                    if (rg.c2 > above.c2) rg.c2 = above.c2;
                }
            }

            // done
            return rg;
        }
        CellRange MergeVert(CellRange rg, int min, int max, object data)
        {
            // Grows upward and then downward while neighbours hold equal data, stopping at min and
            // max and at node rows.
            for (RowCollection rows = Rows; rg.r1 > min && !rows[rg.r1 - 1].IsNode && MergeCell(rg.r1 - 1, rg.c1, data); ) rg.r1--;
            for (; rg.r2 < max && !Rows[rg.r2 + 1].IsNode && MergeCell(rg.r2 + 1, rg.c1, data); ) rg.r2++;
            return rg;
        }
        CellRange MergeHorz(CellRange rg, int min, int max, object data)
        {
            // A horizontal neighbour is absorbed only if that neighbour does not itself merge
            // vertically. This keeps horizontal and vertical spans from overlapping.
            while (rg.c1 > min && MergeCell(rg.r1, rg.c1 - 1, data))
            {
                CellRange above = GetCellRange(rg.r1, rg.c1 - 1);
                above = GetDefaultMergedRange(above, true, false);
                // if there's anything above the range we want to merge in 
                // horizontally... get out... 
                if (above.r1 != above.r2)
                    break;
                rg.c1--;
            }
            while (rg.c2 < max && MergeCell(rg.r1, rg.c2 + 1, data))
            {
                CellRange above = GetCellRange(rg.r1, rg.c2 + 1);
                above = GetDefaultMergedRange(above, true, false);
                // if there's anything above the range we want to merge in 
                // horizontally... get out... 
                if (above.r1 != above.r2)
                    break;
                rg.c2++;
            }
            return rg;
        }
        /// <summary>
        /// Computes how far a cell's text spills into empty cells to its right. When measure is
        /// false (Nodes mode) the target width is int.MaxValue, so the range takes every following
        /// empty cell up to the band edge.
        /// </summary>
        CellRange GetSpillRange(CellRange rg, bool measure)
        {
            int r0 = rg.r1;
            int c0 = rg.c1;
            ColumnCollection cc = Cols;

            // if this is an empty scrollable cell, look to the left
            if (IsEmpty(r0, c0) &&
                c0 > 0 &&
                c0 != cc.Fixed && c0 != cc.Fixed + cc.Frozen && cc[c0 - 1].Visible)
            {
                CellRange left = GetCellRange(r0, c0 - 1);
                left = GetSpillRange(left, measure);
                if (!left.ContainsCol(c0))
                    return rg;
                return left;
            }

            // nothing here to spill... get out...
            if (!cc[c0].Visible)
                return rg;

            // if this is a right-aligned cell, get out
            Style ds = this.GridModel.GetStyleDisplay(r0, c0);
            AlignHorzEnum ah = (AlignHorzEnum)ds.GetAttribute("AlignHorz");
            // Right-aligned text, and numbers under General alignment (which render
            // right-aligned), never spill.
            if (ah == AlignHorzEnum.Far)
                return rg;
            if (ah == AlignHorzEnum.General)
            {
                object o = GetData(r0, c0);
                if (o != null)
                {
                    Type type = o.GetType();
                    if (type != null && Types.IsNumeric(type))
                        return rg;
                }
            }

            // if there are no empty cells to our right
            // or this is an unscrollable column, get out...
            int cLast = cc.Count - 1;
            // The spill stops at the last column of the band the cell is in.
            if (c0 < cc.Fixed)
                cLast = cc.Fixed - 1;
            else if (c0 < cc.Fixed + cc.Frozen)
                cLast = cc.Fixed + cc.Frozen - 1;
            if (c0 >= cLast || !IsEmpty(r0, c0 + 1))
                return rg;

            // We have an empty region... get the width of the label.
            int w = int.MaxValue;
            if (measure)
            {
                using (Graphics g = CreateGraphics())
                {
                    Image img;
                    CheckEnum chk;
                    string str = GetDataDisplay(r0, c0, out img, out chk);
                    w = ds.GetWidth(g, str, img);
                }
                if (!Rows[r0].IsFooter)
                    w += this.GridModel.Tree.TreeWidth(c0); // if this is a tree cell, add room for indents
            }

            // expand range to accept the whole label... 
            int ww = cc[c0].WidthDisplay;
            // Columns are added while the accumulated displayed width is less than the text width.
            // For example, text 150 wide starting in a column 80 wide with following columns 50
            // and 60 wide spans three columns (80 + 50 + 60 = 190). A non-empty cell ends the
            // spill early.
            while (ww < w && rg.c2 < cLast)
            {
                if (!IsEmpty(r0, rg.c2 + 1))
                    return rg;
                rg.c2++;
                ww += cc[rg.c2].WidthDisplay;
            }
            return rg;
        }

        #endregion

        /// <summary>
        /// Exchanges rows and columns in the unbound grid.
        /// </summary>
        public void Transpose()
        {
            // Swaps data, row and column properties and custom merged ranges. The grid is enlarged
            // to a square first, so each cell can be swapped in place.
            this.BeginUpdate();
            int cols = this.Cols.Count;
            int cols0 = this.Cols.Fixed;
            int cols1 = this.Cols.Frozen;
            int rows = this.Rows.Count;
            int rows0 = this.Rows.Fixed;
            int rows1 = this.Rows.Frozen;

            // The filter and sort settings refer to the old columns and are dropped first.
            this.FilterDefinition = null;
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(RowCol));
            var colProps = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
            var rowProps = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>();
            var cachedMergedRanges = new CellRangeCollection(this);
            for (int f = 0; f < this.Cols.Count; f++)
            {
                this.Cols[f].Sort = SortFlags.None;
                System.Collections.Generic.Dictionary<string, object> props1 = new System.Collections.Generic.Dictionary<string, object>();
                // Each RowCol property value is saved and then reset, so the swap happens on clean
                // rows and columns and the saved values are applied to the opposite axis
                // afterwards.
                for (int i = 0; i < props.Count; i++)
                {
                    props1.Add(props[i].Name, props[i].GetValue(this.Cols[f]));
                    if (props[i].CanResetValue(this.Cols[f]))
                        props[i].ResetValue(this.Cols[f]);
                }
                colProps.Add(props1);
            }
            for (int f = 0; f < this.Rows.Count; f++)
            {
                System.Collections.Generic.Dictionary<string, object> props1 = new System.Collections.Generic.Dictionary<string, object>();
                for (int i = 0; i < props.Count; i++)
                {
                    props1.Add(props[i].Name, props[i].GetValue(this.Rows[f]));
                    if (props[i].CanResetValue(this.Rows[f]))
                        props[i].ResetValue(this.Rows[f]);
                }
                rowProps.Add(props1);
            }
            for (int i = 0; i < this.MergedRanges.Count; i++)
                cachedMergedRanges.Add(new CellRange(this.GridModel, this.MergedRanges[i].c1, this.MergedRanges[i].r1, this.MergedRanges[i].c2, this.MergedRanges[i].r2));
            this.MergedRanges.Clear();
            // Counts, fixed and frozen counts are set to the larger of each pair, so every (r, c)
            // and (c, r) index exists for the swap. For example, a 3-row by 5-column grid becomes
            // 5x5.
            this.Cols.Count = this.Rows.Count = Math.Max(cols, rows);
            this.Cols.Fixed = this.Rows.Fixed = Math.Max(cols0, rows0);
            this.Cols.Frozen = this.Rows.Frozen = Math.Max(cols1, rows1);
            for (int c = 0; c < Cols.Count; c++)
            {
                // Only cells below the diagonal are visited, so each pair is swapped exactly once.
                for (int r = c + 1; r < Rows.Count; r++)
                {
                    object obj = this[r, c];
                    this[r, c] = this[c, r];
                    this[c, r] = obj;
                }
            }
            // The sizes are then shrunk to the swapped dimensions. The 5x5 grid from the example
            // becomes 5 rows by 3 columns.
            this.Cols.Count = rows;
            this.Cols.Fixed = rows0;
            this.Cols.Frozen = rows1;
            this.Rows.Count = cols;
            this.Rows.Fixed = cols0;
            this.Rows.Frozen = cols1;
            for (int c = 0; c < this.Cols.Count; c++)
            {
                for (int i = 0; i < props.Count; i++)
                {
                    // Column c receives the saved properties of old row c, and the other way round
                    // below.
                    props[i].SetValue(this.Cols[c], rowProps[c][props[i].Name]);
                }
            }
            for (int r = 0; r < this.Rows.Count; r++)
            {
                for (int i = 0; i < props.Count; i++)
                {
                    props[i].SetValue(this.Rows[r], colProps[r][props[i].Name]);
                }
            }
            for (int i = 0; i < cachedMergedRanges.Count; i++)
                this.MergedRanges.Add(cachedMergedRanges[i]);
            this.EndUpdate();
        }
        
        /// <summary>
        /// Overridden. See <see cref="C1FlexGridBase.Clear"/>.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            // The MergedRanges getter creates the collection on first use, so it is never null
            // here.
            if (this.MergedRanges != null)
                this.MergedRanges.Clear();
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override int GetHeaderThemeState(int row, int col)
        {
            // need to apply hot tracking to the whole cell (if merged)
            if (!MergeCell(row, col))
                return base.GetHeaderThemeState(row, col);
            CellRange merged = GetMergedRange(row, col);
            // don't apply hot tracking for cells not contained in the cell's range
            if (!merged.Contains(HotTrack.Y, HotTrack.X))
                return 1; // normal
            return 2; // hot
        }
        /// <summary>
        /// Overridden. See <see cref="C1FlexGridBase.GetCellGlyphs"/>.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal override bool GetCellGlyphs(int row, int col, Rectangle rc,
          out Image glyphLeft, out Image glyphRight, out Image glyphSort, out Image glyphExpression)
        {
            CellRange merge = GetMergedRange(row, col, false);

            // use bottom row to add glyphs
            bool glyph = base.GetCellGlyphs(merge.r2, merge.c1, rc,
                out glyphLeft, out glyphRight, out glyphSort, out glyphExpression);

            // but only add to left column if this is a multi-column merge
            if (merge.c1 != merge.c2)
            {
                Image img = null;
                // A merge several columns wide keeps only the left glyph; sort, right and
                // expression glyphs are dropped.
                glyphExpression = glyphSort = glyphRight = img;
                // The return value then reports only whether the left glyph exists.
                glyph = glyphLeft != null;
            }
            return glyph;
        }

        /// <inheritdoc />
        internal override Image GetDBCursor(int row, int col, ref Rectangle rc, Image glyphLeft)
        {
            if (glyphLeft == null && col == 0 && this.Cols.Fixed > 0 &&
                    _showCursor && rc.Width > 12)
            {
                CellRange merge = GetMergedRange(row, col);
                // The record cursor is drawn on the merged row header if any row of the range is
                // the current row.
                if (merge.ContainsRow(Row))
                    glyphLeft = AddGlyph(row, col, ref rc, GlyphEnum.DBCursor, true);
            }
            return glyphLeft;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal bool SetDataEdit(int row, int col, object data, bool coerce)
        {
            // if this is not one of our merged cells, do the normal thing...
            if (!MergeCell(row, col))
            {
                return base.SetDataEdit(row,col, data, coerce);
            }
            // it is one of our merged cells... set all cells in the range... 
            CellRange merged = GetMergedRange(row, col, false);

            // if this is a one-cell-wide range, use only first column (otherwise our
            // editing range will be one column wide, but we'll locate its center at
            // the center of the merged cell range)
            // This is a bit weird. It makes sense for Nodes and Spill mergings because
            // the edit control spills over adjacent empty cells. For other merge modes,
            // we'll use the new TextAlign value to align text within the merged range
            // BEWARE: the fix below doesn't apply when merging is done dynamically.
            // I.e. merging is calculated on the fly when the cells are painted, not when
            // they are edited. This makes sense only for things like Spill, which are fast.
            AllowMergingEnum am = GetAllowMerging(row, col);
            // In Nodes and Spill modes only the first column gets the value, because the other
            // cells of the span are empty neighbours and not copies.
            if (am == AllowMergingEnum.Nodes ||
                am == AllowMergingEnum.Spill)
            {
                merged.c2 = merged.c1;
            }

            // coerce null to System.DBNull if allow DBNull and cleared string
            data = HandleEmptyAsNull(data);

            // The value is written to every cell of the merged range, so equal-value merges stay
            // merged after editing.
            return base.SetData(merged, data, coerce);
        }
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal void SetCellCheckEdit(int row, int col, CheckEnum check)
        {
            // if this is not one of our merged cells, do the normal thing...
            if (!MergeCell(row, col))
            {
                base.SetCellCheckEdit(row, col, check);
                return;
            }
            
            // if this is a CheckBox column...
            if (IsCellCheckBox(row, col))
            {
                // TSGrayed (the indeterminate state) is stored as null; other states are stored as
                // a bool through SetDataEdit, which writes the whole range.
                if (check == CheckEnum.TSGrayed)
                {
                    SetDataEdit(row, col, null, true);
                }
                else
                {
                    bool chk = (check == CheckEnum.Checked) || (check == CheckEnum.TSChecked);
                    SetDataEdit(row, col, chk, true);
                }
                return;
            }

            // it is one of our merged cells... set all cells in the range... 
            CellRange merged = GetMergedRange(row, col, false);

            // if this is a one-cell-wide range, use only first column (otherwise our
            // editing range will be one column wide, but we'll locate its center at
            // the center of the merged cell range)
            // This is a bit weird. It makes sense for Nodes and Spill mergings because
            // the edit control spills over adjacent empty cells. For other merge modes,
            // we'll use the new TextAlign value to align text within the merged range
            // BEWARE: the fix below doesn't apply when merging is done dynamically.
            // I.e. merging is calculated on the fly when the cells are painted, not when
            // they are edited. This makes sense only for things like Spill, which are fast.
            AllowMergingEnum am = _allowMerging;
            if (am == AllowMergingEnum.Nodes ||
                am == AllowMergingEnum.Spill)
            {
                merged.c2 = merged.c1;
            }

            // set all cells in range
            for (row = merged.r1; row <= merged.r2; row++)
            {
                for (col = merged.c1; col <= merged.c2; col++)
                {
                    this.GridModel.SetCellCheck(row, col, check);
                }
            }
        }
        // extend the invalidated rectangle to include all merged cells
        /// <summary>
        /// Overridden. See <see cref="C1FlexGridBase.Invalidate(CellRange)"/>.
        /// </summary>
        public override void Invalidate(CellRange rg)
        {
            // Calls made during BeginUpdate/EndUpdate are ignored here.
            if (UpdateCount > 0) return;
            if (!rg.IsValid || !ContainsMergedCells(rg))
            {
                base.Invalidate(rg);
                return;
            }

            // normalize input range
            rg.Normalize();

            // get ranges in all four rectangles of our view
            int ftr = -1;
            if (this.Rows != null)
                ftr = this.Rows.Fixed + this.Rows.Frozen - 1;
            int flc = -1;
            if (this.Cols != null)
                flc = this.Cols.Fixed + this.Cols.Frozen - 1;
            // The view is split into the fixed/frozen corner, the left fixed columns, the top
            // fixed rows and the scrollable area. Each part is enlarged on its own, so a merge in
            // one part does not widen the invalid area of another.
            CellRange trr = this.GetCellRange(0, 0, ftr, flc);                // top-left corner
            CellRange tfr = this.GetCellRange(ViewRange.TopRow, 0, ViewRange.BottomRow, flc);       // left area (fixed columns)
            CellRange lfc = this.GetCellRange(0, ViewRange.LeftCol, ftr, ViewRange.RightCol);        // top area (fixed rows)
            CellRange frc = ViewRange;                                                                 // scrollable area

            // intersect these ranges with input ranges, enlarging the result
            // until it doesn't hit any merged areas
            CellRange merged0 = IntersectRangesAndEnlargeWithMerged(trr, rg);
            CellRange merged1 = IntersectRangesAndEnlargeWithMerged(tfr, rg);
            CellRange merged2 = IntersectRangesAndEnlargeWithMerged(lfc, rg);
            CellRange merged3 = IntersectRangesAndEnlargeWithMerged(frc, rg);

            // build the invalid region
            if (merged0.IsValid)
                base.Invalidate(merged0);
            if (merged1.IsValid)
                base.Invalidate(merged1);
            if (merged2.IsValid)
                base.Invalidate(merged2);
            if (merged3.IsValid)
                base.Invalidate(merged3);
        }
        /// <summary>
        /// Enlarges the intersection until its edges reach the edges of any merged range they
        /// cross. Rows are scanned first, then columns on the widened result. Merges touched only
        /// by the second pass are not re-checked horizontally.
        /// </summary>
        CellRange IntersectRangesAndEnlargeWithMerged(CellRange range, CellRange intersectionRange)
        {
            CellRange merged = intersectionRange.Intersection(range);
            if (merged.IsValid)
            {
                // handle horizontal merging
                for (int r = merged.TopRow; r <= merged.BottomRow; r++)
                {
                    merged = merged.Union(GetMergedRange(r, merged.c1, true));
                    if (merged.c1 != merged.c2)
                        merged = merged.Union(GetMergedRange(r, merged.c2, true));
                }

                // handle vertical merging
                for (int c = merged.LeftCol; c <= merged.RightCol; c++)
                {
                    merged = merged.Union(GetMergedRange(merged.r1, c, true));
                    if (merged.r1 != merged.r2)
                        merged = merged.Union(GetMergedRange(merged.r2, c, true));
                }
            }
            return merged;
        }
        #endregion

        #region ** overrides
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal Rectangle GetCellRectDisplay(int row, int col, bool clipHorz, bool clipVert)
        {
            // Negative indices are passed to the base class unchanged.
            if (row < 0 || col < 0)
                return base.GetCellRectDisplay(row, col, clipHorz, clipVert);
            // if this is not one of our merged cells, do the normal thing...
            if (!MergeCell(row, col))
                return base.GetCellRectDisplay(row, col, clipHorz, clipVert);

            // it is one of our merged cells... build a wide enough rectangle...

            CellRange merged = GetMergedRange(row, col, clipHorz || clipVert); // clip if requested in either direction

            // if it's a single cell, use base methods to get rectangle...
            if (merged.IsSingleCell)
                return base.GetCellRectDisplay(row, col, clipHorz, clipVert);

            // it's a merged cell...
            Rectangle rcTop = base.GetCellRectDisplay(merged.r1, merged.c1, clipHorz, clipVert);
            Rectangle rcBottom = base.GetCellRectDisplay(merged.r2, merged.c2, clipHorz, clipVert);
            // The union of the top-left and bottom-right cell rectangles covers the whole merged
            // block.
            return Rectangle.Union(rcTop, rcBottom);
        }
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal Rectangle GetCellRectEditor(int row, int col)
        {
            // if this is one of our merges, get the first cell of the range
            if (MergeCell(row, col))
            {
                // The editor is placed over the first visible cell of the merge, clipped to the
                // scrollable region, so it stays on screen after scrolling.
                CellRange merged = GetMergedRange(row, col, true); // clip to scrollable region
                row = merged.TopRow;
                col = merged.LeftCol;
            }

            // edit the first cell of the range
            return base.GetCellRectEditor(row, col);
        }
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal bool StartEditing(int row, int col, char key, bool force)
        {
            // Checkbox cells are not redirected, so the checkbox clicked is the one toggled. Every
            // other merged cell is edited through its top-left cell.
            if (MergeCell(row, col) && EditHandler.GetEditorType(row, col) != EditorTypeEnum.Checkbox)
            {
                CellRange merged = GetMergedRange(row, col);
                row = merged.r1;
                col = merged.c1;
            }
            return base.StartEditing(row, col, key, force);
        }
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal bool StartEditing(int row, int col, System.Drawing.Point ptMouse, bool dblClick)
        {
            if (MergeCell(row, col) && EditHandler.GetEditorType(row, col) != EditorTypeEnum.Checkbox)
            {
                CellRange merged = GetMergedRange(row, col);
                row = merged.r1;
                col = merged.c1;
            }
            return base.StartEditing(row, col, ptMouse, dblClick);
        }
        /// <inheritdoc />
        public override bool IsCellCursor(int row, int col)
        {
            // if this is not one of our merged cells, do the normal thing...
            if (!MergeCell(row, col))
                return base.IsCellCursor(row, col);

            // this is one of our merged cells... check if it contains the cursor
            bool highlight;
            bool cursor;
            // A merged cell counts as the cursor if any cell of its range is the cursor.
            ScanRange(row, col, out highlight, out cursor);
            return cursor;
        }
        /// <inheritdoc />
        public override bool IsCellHighlighted(int row, int col)
        {
            if (base.DesignMode) return false;

            // if this is not one of our merged cells, do the normal thing...
            if (!MergeCell(row, col))
                return base.IsCellHighlighted(row, col);

            // if we're not supposed to highlight, don't
            if (HighLight == HighLightEnum.Never)
                return false;

            // not it grid doesn't have focus
            if (HighLight == HighLightEnum.WithFocus && !ContainsFocus)
                return false;

            // never highlight fixed cells
            if (this.GridModel.IsCellFixed(row, col))
                return false;

            // it is one of our merged cells... check if it contains the selection...
            bool highlight;
            bool cursor;
            ScanRange(row, col, out highlight, out cursor);

            // suppress highlight if this contains the cursor and the grid shows a focus rectangle or an editor
            if (cursor)
            {
                if (FocusRect != FocusRectEnum.None && Focused) return false;
                if (Editor != null) return false;
            }

            // done
            return highlight;
        }
        /// <inheritdoc />
        public override bool IsCellSelectedColumnHeader(int row, int col)
        {
            if (!MergeCell(row, col))
                return base.IsCellSelectedColumnHeader(row, col);			// do the default thing
            // Only fixed rows can be column headers. The merged header is selected if any column
            // it spans is selected.
            if (row < Rows.Fixed)
            {
                CellRange mr = GetMergedRange(row, col);
                for (int c = mr.c1; c <= mr.c2; c++)
                {
                    if (Selection.ContainsCol(c)) // column is selected
                        return true;
                }
            }
            return false;
        }
        /// <inheritdoc />
        public override bool IsCellSelectedRowHeader(int row, int col)
        {
            if (!MergeCell(row, col))
                return base.IsCellSelectedRowHeader(row, col);		// do the default thing
            if (col < Cols.Fixed)
            {
                CellRange mr = GetMergedRange(row, col);
                for (int r = mr.r1; r <= mr.r2; r++)
                {
                    if (Selection.ContainsRow(r)) // row is selected
                        return true;
                }
            }
            return false;
        }
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal int CheckNodeChildren(int row, int col, int level)
        {
            if (!MergeCell(row, col))
                return base.CheckNodeChildren(row, col, level);
            CellRange mr = GetMergedRange(row, col);
            row = SubtotalPosition == SubtotalPositionEnum.AboveData ? mr.r2 : mr.r1;
            return base.CheckNodeChildren(row, col, level);
        }
        #endregion

        #region rendering
        // this method draws a row on the control one cell at a time.
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void DrawRow(PaintEventArgs e, int row)
        {
            // get out if there are no columns
            if(Cols.Count == 0) return;

            // if there are no merging cells in this row, do the default thing...
            if (AllowMerging == AllowMergingEnum.None)
                if (AllowMergingFixed == AllowMergingEnum.None || AllowMergingFixed == AllowMergingEnum.Default)
                {
                    base.DrawRow(e, row);
                    return;
                }
            // never use this when merging is off or we're in the new row
			if (Rows[row].IsNew && !Selection.ContainsRow(row))
            {
                base.DrawRow(e, row);
                return;
            }

            // prepare rectangle where the cells will go...
            Rectangle rc = this.GridModel.GetCellRect(row, 0);

            // if this is a scrollable cell, use scroll position...
            int frozen = Rows.Fixed + Rows.Frozen;
            if (row >= frozen)
                rc.Y += ScrollPosition.Y;

            // get out if there's nothing to draw
            if (rc.Height <= 0) return;

            // clip the area to draw to scrollable part of the grid.
            Region prevClip = e.Graphics.Clip;
            // Scrollable cells are drawn first, clipped, so wide merges cannot paint over the
            // fixed area. Fixed cells are drawn afterwards, outside the clip.
            e.Graphics.IntersectClip(BuildScrollableRectangle(1, 0));

            // *** draw scrollable cells
            // draw non-fixed cells only if they're in view
            int c1 = this.LeftCol;
            int c2 = this.RightCol;
            if (c1 > -1 && c2 > -1)
            {
                // DrawCell returns the last column it painted, and the loop continues after it, so
                // a merged span is painted once per row.
                for (int col = c1; col <= c2; col = DrawCell(e, row, col), col++) ;
            }

            // restore clipping region
            e.Graphics.Clip = prevClip;
            prevClip.Dispose();

            // *** now draw the fixed cells outside of the clipping region
            // disable skip extcess painting
            Brush skipBrush = this.SkipBrush;
            if (skipBrush != null)
                this.SkipBrush = null;

            int cols = this.Cols.Fixed + this.Cols.Frozen;
            for (int c = 0; c < cols; c = DrawCell(e, row, c), c++) ;

            // restore settings
            this.SkipBrush = skipBrush;
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override int DrawCell(PaintEventArgs e, int row, int col)
        {
            // if this is not one of our merged cells, do the normal thing...
            if (!MergeCell(row, col))
                return base.DrawCell(e, row, col);

            // it is one of our merged cells.
            // then, is this the top-left cell of the range?
            CellRange merged = GetMergedRange(row, col, false);

            // skip first hidden columns and rows
            bool singleCell = !merged.IsSingleCell;
            bool changed = false;
            // Leading hidden rows and columns are skipped, so the label is drawn in the first
            // visible cell of the merge.
            while (merged.r1 < merged.r2 && Rows[merged.r1].SizeDisplay == 0) { merged.r1++; changed = true; }
            while (merged.c1 < merged.c2 && Cols[merged.c1].SizeDisplay == 0) { merged.c1++; changed = true; }

            // process row/col normally when it's not part of merging
            if (merged.IsSingleCell && (!singleCell ||
                (singleCell && AllowMerging != AllowMergingEnum.Spill && 
                (!Rows[row].IsNode || AllowMerging != AllowMergingEnum.Nodes))) ||
                Rows[row].IsFooter)
            {                
                return base.DrawCell(e, row, col);
            }
            // Only the first visible row and column of a merge draw it. Other cells return the
            // range's last column, so the caller skips the span. A merge that starts above TopRow
            // is drawn from the TopRow cell instead.
            if (row > merged.r1 && ((row > TopRow || (row > 0 && row < Rows.Fixed))))
                return merged.c2; // if merge.r1==TopRow, we're done

            if (col > merged.c1 && (col > LeftCol || (col > 0 && col < Cols.Fixed)))
                return merged.c2; // if merge.c1==LeftCol, we're done

            bool vert = merged.r2 > merged.r1;
            bool horz = merged.c2 > merged.c1;

            // if this is a row or col spanning cells, calculate the merged 
            // cells again... we have to when spilling, since the spans are
            // calculated dynamically as we draw
            if (AllowMerging == AllowMergingEnum.Nodes || AllowMerging == AllowMergingEnum.Spill)
            {
                // In Nodes and Spill modes a range trimmed by hidden cells is computed again,
                // because spill spans depend on what is visible now.
                if (changed)  merged = GetMergedRange(row, col);
                horz = false; // and don't get to the underlying rows (which were too small...)
            }

            // ... we have to draw it! get the top-left cell's bounds.
            Rectangle r0 = base.GetCellRectDisplay(merged.r1, merged.c1, horz, vert);

            // ... and the bottom-right cell's bounds
            Rectangle r1 = base.GetCellRectDisplay(merged.r2, merged.c2, horz, vert);

            // ... and the union of the bounds
            Rectangle rc = Rectangle.Union(r0, r1);

            // if it doesn't fit, get out
            Rectangle rcClient = base.ClientRectangle;
            // Merges entirely right of the client area, or outside the clip region, are skipped;
            // the caller still jumps past their columns.
            if (rc.Left > rcClient.Right)
                return merged.c2;

            // if it doesn't show in the update region, get out
            if (!e.Graphics.IsVisible(rc) || rc.Width == 0 || rc.Height == 0)
                return merged.c2;

            // draw merged cells starting from the top-left corner
            row = merged.r1;
            // The label and style come from the top-left cell, even when drawing was triggered by
            // a later row or column.
            col = merged.c1;
            Image img;
            CheckEnum chk;
            string str = GetDataDisplay(row, col, out img, out chk);
            Style st = GetStyleDisplay(row, col);

            //handling html-text display
            int start = -1;
            string display = GetSearchDisplay(str, row, col, out start);
            this.DrawCell(e.Graphics, row, col, st, rc, str, display, start, img, chk, null);

            // fix frozen area boundary if needed
            DrawFrozenEdges(e.Graphics, merged.r2, merged.c2, rc);

            // restore clipping
            if (col < Cols.Fixed + Cols.Frozen)
                e.Graphics.ExcludeClip(rc);

            // done
            return merged.c2;
        }
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal void DrawCellImage(Graphics g, int row, int col, Rectangle rcBounds)
        {
            // if this is not one of our merged cells, do the normal thing...
            if (!MergeCell(row, col))
            {
                base.DrawCellImage(g, row, col, rcBounds);
                return;
            }
            // it is one of our merged cells... then, is this the top-left cell of the range?
            CellRange merged = GetMergedRange(row, col, false);
            while (merged.r1 < merged.r2 && !Rows[merged.r1].Visible) merged.r1++;
            while (merged.c1 < merged.c2 && !Cols[merged.c1].Visible) merged.c1++;
            // Only the top-left visible cell of the merge renders the image; the other cells
            // return without drawing.
            if (merged.r1 < row || merged.c1 < col)
                return;

            // do a hit test to see if it's in the range...
            Rectangle rc = this.GridModel.GetCellRect(merged.r1, merged.c1);
            if (merged.r2 > merged.r1 || merged.c2 > merged.c1)
                rc = Rectangle.Union(rc, this.GridModel.GetCellRect(merged.r2, merged.c2));
            rc.Intersect(rcBounds);
            if (rc.Width == 0) return; // row/col is not visible...
            // In right-to-left layout the rectangle is mirrored within rcBounds.
            if (this.Rtl) rc.X = rcBounds.Width - rc.Width - rc.X;

            // yes, it is one of our merged cells, and it's in the right range
            Image img;
            CheckEnum chk;
            string str = GetDataDisplay(row, col, out img, out chk);
            // The text comes from the requested cell, but the style and the drawing position come
            // from the top-left cell of the merge.
            Style st = GetStyleDisplay(merged.r1, merged.c1);

            //handling html-text display
            int start = -1;
            string display = GetSearchDisplay(str, row, col, out start);
            this.DrawCell(g, merged.r1, merged.c1, st, rc, str, display, start, img, chk, null);
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal void MoveSelection(MoveCursorEnum move, bool extend)
        {
            // default action if merging is off
            if (_allowMerging == AllowMergingEnum.None)
            {
                base.MoveSelection(move, extend);
                return;
            }

            // get state
            CellRange sel = SelHandler.GetRange();
            // When extending, the selection grows from its far corner (r2, c2); otherwise the
            // cursor moves from the near corner.
            int r = extend ? sel.r2 : sel.r1;
            int c = extend ? sel.c2 : sel.c1;
            CellRange range = GetMergedRange(r, c, false);

            // adjust for next cell
            switch (move)
            {
                case MoveCursorEnum.CellUp:
                    r = range.r1;
                    break;
                case MoveCursorEnum.CellDown:
                    r = range.r2;
                    break;
                case MoveCursorEnum.CellPrev:
                    c = range.c1;
                    break;
                case MoveCursorEnum.CellLeft:
                    c = range.c1;
                    break;
                case MoveCursorEnum.CellRight:
                    c = range.c2;
                    break;
                case MoveCursorEnum.CellNext:
                    c = range.c2;
                    break;
            }

            // move to new cell
            MoveSelection(move, extend, r, c);
        }

        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal void AutoSizeCols
            (Graphics g, int row1, int col1, int row2, int col2, int extra, AutoSizeFlags flags)
        {
            // if we're not supposed to merge... use default behavior
            if (_allowMerging == AllowMergingEnum.None)
            {
                base.AutoSizeCols(g,row1, col1, row2, col2, extra, flags);
                return;
            }

            // get grid state
            bool skipHidden = (flags & AutoSizeFlags.IgnoreHidden) != 0;
            bool skipMerged = (flags & AutoSizeFlags.IgnoreMerged) != 0;
            bool same = (flags & AutoSizeFlags.SameSize) != 0;

            // initialize maximum to a tiny value... we can't use zero or it will
            // cause divisions by zero in our loops...
            int width = -1;

            // loop cols
            for (int c = col1; c <= col2; c++)
            {
                Column col = this.Cols[c];

                // account for tree indents
                int treeWidth = this.Tree.TreeWidth(c);		
                if (treeWidth > 0 && (Tree.Style & TreeStyleFlags.ButtonBar) != 0)
                {
                    // With a ButtonBar tree, the tree width plus one indent is the starting
                    // minimum. Because extra is subtracted here and added back when sizing, that
                    // minimum is exact.
                    width = treeWidth + Tree.Indent - extra;
                }

                // count space for the sort glyph
                int sortGlyphWidth = 0;
                if (col.AllowSorting && ShowSortPosition != ShowSortPositionEnum.None)
                {
                    // Glyph space comes from GlyphRow if it is set; otherwise it comes from the
                    // last fixed row.
                    int r0 = Rows.GlyphRow == -1 ? Rows.Fixed - 1 : Rows.GlyphRow;
                    if (r0 >= 0)
                    {
                        CellStyle cs = GetCellStyleDisplay(r0, c);
                        sortGlyphWidth = Glyphs.GetIconWidth(GlyphEnum.Ascending, cs);
                    }
                }

                // count space for the 'edit' button
                int btnWidth = col.AllowEditing && (!string.IsNullOrEmpty(col.ComboList) || col.DataMap != null)
                    ? SystemInformation.VerticalScrollBarWidth : 0;

                // loop rows
                int rAdj = -1, cAdj = -1;
                for (int r = row1; r <= row2; r++)
                {
                    // try to optimize: if the cell has a bigger width than
                    // the previous one, we'll definitely use it as default
                    int cw = CalculateCellWidth(g, true, r, c, !Rows[r].IsFooter ? treeWidth : 0, btnWidth, sortGlyphWidth, skipHidden, skipMerged);
                    if (cw > width)
                    {
                        width = cw;
                        rAdj = r;
                        cAdj = c;
                    }
                }

                // recalculate the maximum taking merging into account
                if (rAdj > -1 && cAdj > -1)
                {
                    // The repeated measurement applies to the winning cell only; other cells are
                    // not compared again.
                    width = CalculateCellWidth(g, false, rAdj, cAdj, !Rows[rAdj].IsFooter ? treeWidth : 0, btnWidth, sortGlyphWidth, skipHidden, skipMerged);
                }

                // resize current column
                if (!same && width > -1)
                {
                    Cols[c].Width = width + extra;
                    // In per-column mode the maximum is reset for each column. In SameSize mode it
                    // is kept across all columns.
                    width = -1;			// reset for next column
                }
            }

            // if we're doing them all the same, set them now
            if (same && width > -1)
            {
                // calculate actual width...
                for (int c = col1; c <= col2; c++)
                {
                    Cols[c].Width = width + extra;
                }
            }
        }
        // override this method to merge rows vertically and calculate
        // the size of the merged row.
        int CalculateCellWidth(Graphics g, bool forceGDIP, int row, int col, int treeWidth, int btnWidth, int sortGlyphWidth, bool skipHidden, bool skipMerged)
        {
            // return -1 if this column or row is empty
            if (Rows.Count == 0 || row >= Rows.Count)
                return -1;
            // Hidden rows count as empty only when IgnoreHidden is set.
            if (skipHidden && Rows[row].HeightDisplay == 0)
                return -1;

            // construct the same label as when drawing.
            Image img;
            CheckEnum check;
            string str = GetDataDisplay(row, col, out img, out check);
            Style st = GetStyleDisplay(row, col);

            // if we have an owner-draw handler or we're doing custom formatting, 
            // let the client modify the label we're going to display...
            bool drawStyle = _drawMode == DrawModeEnum.OwnerDraw || GetRenderer() != null;
            // The owner-draw and formatting events run on a copy of the style, so sizing sees the
            // same text, image and style the cell would paint with, without changing the real
            // style.
            if (drawStyle || IsCellFormatting)
            {
                CellStyle csx = new CellStyle(st);

                // build event args
#pragma warning disable CA1062 // Validate arguments of public methods
                OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(this, g, row, col, csx, Rectangle.Empty, str, img);
#pragma warning restore CA1062 // Validate arguments of public methods

                // fire events
                if (IsCellFormatting) OnCellFormatting(e);
                if (drawStyle) OnOwnerDrawCellInternal(e);

                // return modified string and style (maybe)
                str = e.Text;
                img = e.Image;
                st = e.StyleDisplay; // CSS select might come up with another style
            }

            // account for checkbox images if there's no image
            if (img == null && check != CheckEnum.None)
                img = GetCheckImage(check, st);
            
            // if there's nothing to display, don't...
            if (img == null && (str == null || str.Length == 0))
                return -1;

            // get cell width
            int width = st.GetWidth(g, forceGDIP, str, img);

            // don't forget to account for icon or error bitmap
            if (_showErrors && GetErrorInfo(row, col) != null)
            {
                Rectangle r = Rectangle.Empty;
                Image img2 = GetC1ErrorProviderIconImage(row, col, ref r, false);
                // The error icon width comes from the C1 error provider if it has one; otherwise
                // it comes from the built-in error glyph.
                if (img2 == null) img2 = AddGlyph(row, col, ref r, GlyphEnum.ErrorInfo, false);
                if (img2 != null)
                {
                    width += img2.Width;
                }
            }

            // if it's a merged row, calculate value for individual row
            if (MergeCell(row, col))
            {
                CellRange mr = GetMergedRange(row, col, false);
                if (skipMerged && !mr.IsSingleCell)
                    return -1;

                // calculate width of a single row
                width = width / (mr.c2 - mr.c1 + 1);
            }

            // add room for tree indent
            width += treeWidth;
            
            // Fixed rows reserve room for the sort glyph; other rows reserve room for the
            // drop-down button.
            width += row < Rows.Fixed ? sortGlyphWidth : btnWidth;

            // done
            return width;
        }
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal void AutoSizeRows
                    (Graphics g, int row1, int col1, int row2, int col2, int extra, AutoSizeFlags flags)
        {
            // if we're not supposed to merge... use default behavior
            if (_allowMerging == AllowMergingEnum.None)
            {
                base.AutoSizeRows(g, row1, col1, row2, col2, extra, flags);
                return;
            }

            // constrain input to existing cells
            if (row2 > Rows.Count - 1) row2 = Rows.Count - 1;
            if (col2 > Cols.Count - 1) col2 = Cols.Count - 1;

            // get grid state
            bool skipHidden = (flags & AutoSizeFlags.IgnoreHidden) != 0;
            bool skipMerged = (flags & AutoSizeFlags.IgnoreMerged) != 0;
            bool same = (flags & AutoSizeFlags.SameSize) != 0;

            // initialize maximum to a tiny value... we can't use zero or it will
            // cause divisions by zero in our loops...
            int height = -1;

            // loop rows
            for (int r = row1; r <= row2; r++)
            {
                // loop cols
                int rAdj = -1, cAdj = -1;
                for (int c = col1; c <= col2; c++)
                {
                    // try to optimize: if the cell has a bigger height than
                    // the previous one, we'll definitely use it as default
                    int h = CalculateCellHeight(g, true, r, c, skipHidden, skipMerged);
                    if (h > height)
                    {
                        height = h;
                        rAdj = r;
                        cAdj = c;
                    }
                }

                // recalculate the maximum taking merging into account
                if (rAdj > -1 && cAdj > -1)
                {
                    height = CalculateCellHeight(g, false, rAdj, cAdj, skipHidden, skipMerged);
                }

                // resize current row
                if (!same && height > -1)
                {
                    int newHeight = height + extra;
                    // A height at or below the default is stored as -1, so the row follows the
                    // default height.
                    if (newHeight <= Rows.DefaultSizeDisplay)
                        newHeight = -1;
                    Rows[r].Height = newHeight;
                    height = -1;		// reset for next row
                }
            }

            // if we're doing them all the same, set them now
            if (same && height > -1)
            {
                // calculate actual height...
                int newHeight = height + extra;
                if (newHeight <= Rows.DefaultSizeDisplay)
                    newHeight = -1;

                for (int r = row1; r <= row2; r++)
                {
                    // calculate actual height...
                    Rows[r].Height = newHeight;
                }
            }
        }
        // override this method to merge columns horizontally and calculate
        // the size of the merged column.
        int CalculateCellHeight(Graphics g, bool forceGDIP, int row, int col, bool skipHidden, bool skipMerged)
        {
            // return -1 if this column or row is empty
            if (Cols.Count == 0 || col >= Cols.Count)
                return -1;
            // Hidden columns count as empty only when IgnoreHidden is set.
            if (skipHidden && Cols[col].WidthDisplay == 0)
                return -1;
            // construct the same label as when drawing.
            Image img;
            CheckEnum check;
            string str = GetDataDisplay(row, col, out img, out check);
            Style st = GetStyleDisplay(row, col);

            // if we have an owner-draw handler or we're doing custom formatting, 
            // let the client modify the label we're going to display...
            bool drawStyle = _drawMode == DrawModeEnum.OwnerDraw || GetRenderer() != null;
            if (drawStyle || IsCellFormatting)
            {
                CellStyle csx = new CellStyle(st);

                // build event args
#pragma warning disable CA1062 // Validate arguments of public methods
                OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(this, g, row, col, csx, Rectangle.Empty, str, img);
#pragma warning restore CA1062 // Validate arguments of public methods

                // fire events
                if (IsCellFormatting) OnCellFormatting(e);
                if (drawStyle) OnOwnerDrawCellInternal(e);

                // return modified string and style (maybe)
                str = e.Text;
                img = e.Image;
                st = e.StyleDisplay;// CSS select might come up with another style
            }

            // account for checkbox images if there's no image
            if (img == null && check != CheckEnum.None)
                img = GetCheckImage(check, st);

            // if there's nothing to display, don't...
            if (img == null && (str == null || str.Length == 0))
                return -1;

            // get cell height
            int indent = Rows[row].IsFooter ? 0 : Tree.TreeWidth(col);
            // The height is measured for the cell's actual display width minus the tree indent, so
            // wrapped text is taken into account. Footer rows have no indent.
            Rectangle rc = GetCellRectDisplay(row, col, false, false);
            int height = st.GetHeight(g, forceGDIP, rc.Width - indent, str, img);

            // if it's a merged col, calculate value for individual col
            if (MergeCell(row, col))
            {
                CellRange mr = GetMergedRange(row, col, false);
                if (skipMerged && !mr.IsSingleCell)
                    return -1;
                // The height is divided evenly among the merged rows. For example, text 60 high
                // across 3 rows asks 20 of each.
                height = height / (mr.r2 - mr.r1 + 1);
            }

            // done
            return height;
        }

        #endregion

        #region ** miscelaneous
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override internal void OnGridChanged(object sender, GridChangedEventArgs e)
        {
            // check event type
            switch (e.GridChangedType)
            {
                // invalidate
                case GridChangedTypeEnum.GridChanged:
                case GridChangedTypeEnum.LayoutChanged:
                case GridChangedTypeEnum.RepaintGrid:
                case GridChangedTypeEnum.RowMoved:
                case GridChangedTypeEnum.RowAdded:
                case GridChangedTypeEnum.RowRemoved:
                case GridChangedTypeEnum.ColMoved:
                case GridChangedTypeEnum.ColAdded:
                case GridChangedTypeEnum.ColRemoved:
                    // Any structural change can move merged spans, so the cache is dropped and the
                    // whole grid repainted.
                    _mergeTable.Clear();
                    Invalidate();
                    break;

                // used for spill mode
                case GridChangedTypeEnum.StyleApplied:
                    // Style changes can change alignment and therefore spill spans. The cache is
                    // always dropped, but only Spill mode repaints.
                    _mergeTable.Clear();
                    if (_allowMerging == AllowMergingEnum.Spill)
                        Invalidate();
                    break;

                // invalidate except if we're doing owner draw
                // That way, we'll accept property modifications when coloring/editing cells
                // because we're only interested when styles are actually _changed, not when the
                // are modified during ownerDraw.
                case GridChangedTypeEnum.StyleChanged:
                    // Style changes made by owner-draw handlers while painting are ignored, so
                    // they do not trigger endless repaints.
                    if (_inOwnerDraw)
                        break;
                    _mergeTable.Clear();
                    if (_allowMerging != AllowMergingEnum.None)
                        Invalidate();
                    break;

                // invalidate if the cells are spilled
                // we get here when text in a cell is changed, to see if we have
                // to spill it over an adjacent empty cell... The test below is 
                // not important since we do the same inside Invalidate... 
                // but it makes editing faster because it avoids invalidating on every 
                // keystroke... 
                case GridChangedTypeEnum.CellChanged:
                    // In the equal-value modes, an edit in a cell that does not merge cannot
                    // change any span and needs no repaint. Spill, Nodes and Custom always
                    // repaint.
                    if (_allowMerging != AllowMergingEnum.Spill &&
                        _allowMerging != AllowMergingEnum.Nodes &&
                        _allowMerging != AllowMergingEnum.Custom &&
                        e.r1 > -1 && e.c1 > -1 &&
                        !MergeCell(e.r1, e.c1))
                        break; 
                    _mergeTable.Clear();
                    Invalidate();
                    break;
                case GridChangedTypeEnum.ExpressionsAllowed:
                    {
                        if (this.GridModel.ExpressionHelper.ExpressionEditors == null)
                        {
                            this.GridModel.ExpressionHelper.AttachExpressionEditor();
                            this.GridModel.ExpressionHelper.ThemeChanged(Theme);
                        }
                    }
                    break;

                case GridChangedTypeEnum.ExpressionChanged:
                    {
                        if (e.c1 >= 0)
                        {
                            string propertyName = Cols[e.c1].Name;
                            this.GridModel.ExpressionHelper.UpdateExpression(propertyName);
                        }
                    }
                    break;

                case GridChangedTypeEnum.GroupExpressionChanged:
                    {
                        if (e.c1 >= 0)
                        {
                            UpdateGroups();
                        }
                    }
                    break;

                // nothing special here... just call the base class
                case GridChangedTypeEnum.RepaintRange:
                case GridChangedTypeEnum.Update:
                case GridChangedTypeEnum.BeforeCollapse:
                case GridChangedTypeEnum.AfterCollapse:
                case GridChangedTypeEnum.EnsureVisible:
                case GridChangedTypeEnum.Select:
                case GridChangedTypeEnum.RowSelected:
                case GridChangedTypeEnum.ColSelected:
                case GridChangedTypeEnum.BeforeSelChange:
                case GridChangedTypeEnum.AfterSelChange:
                    break;

                // invalidate on node expand/collaps
                default:
                    // Any other change, such as node expand and collapse, clears the cache and
                    // repaints.
                    _mergeTable.Clear();
                    Invalidate();
                    break;
            }

            // always pass the event to the base control
            base.OnGridChanged(sender, e);
        }

        /// <summary>
        /// Raises when a scroll event occurs. Used to invalidate the scrolled regions 
        /// if the grid has merged cells that are scrollable.
        /// </summary>
        /// <param name="sb">Scroll bar that caused the event.</param>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected override void OnScroll(ScrollBars sb)
        {
            // invalidate region if we're merging scrollable cells and use scroll method
            if (UseScrollWindow)
            {
                System.Drawing.Rectangle rc;
                bool cellMergeEnabled = (_allowMerging != AllowMergingEnum.None) && (_allowMerging != AllowMergingEnum.Default);
                bool fixCellMergeEnabled = (_allowMergingFixed != AllowMergingEnum.None) && (_allowMergingFixed != AllowMergingEnum.Default);
                if (cellMergeEnabled || fixCellMergeEnabled)
                {
                    rc = ScrollableRectangle;
                    if ((sb == ScrollBars.Horizontal) || (sb == ScrollBars.Both))
                    {
                        int j;
                        int deltaX = _lastScrollPosition.X - ScrollPosition.X;
                        int[] xarray = new int[2] { rc.Left, rc.Right };
                        // The scroll delta moves one edge inward: the left or right edge of the
                        // newly exposed strip, depending on direction.
                        if (deltaX > 0)
                            xarray[1] -= deltaX;
                        else
                            xarray[0] -= deltaX;
                        foreach (int x in xarray)
                        {
                            // Walks down the edge one cell at a time, repainting merges wider than
                            // one column. It stops off the grid or when the position no longer
                            // advances.
                            for (j = 0; j < this.ClientRectangle.Bottom; )
                            {
                                Point cellPoint = GetCellAt(x, j, true, false);
                                if (cellPoint.X < 0 || cellPoint.Y < 0)
                                    break;
                                CellRange cr = GetMergedRange(cellPoint.Y, cellPoint.X, false);
                                if (cr.c1 != cr.c2)
                                    base.Invalidate(cr);
                                Rectangle rect = GetCellRect(cellPoint.Y, cellPoint.X, false);
                                if (j > rect.Bottom)
                                    break;
                                j = rect.Bottom;
                                j++;
                            }
                        }
                    }
                    if ((sb == ScrollBars.Vertical) || (sb == ScrollBars.Both))
                    {
                        int i;
                        int deltaY = _lastScrollPosition.Y - ScrollPosition.Y;
                        int[] yarray = new int[2] { rc.Top, rc.Bottom };
                        if (deltaY > 0)
                            yarray[1] -= deltaY;
                        else
                            yarray[0] -= deltaY;
                        foreach (int y in yarray)
                        {
                            // Walks along the edge one cell at a time, repainting merges taller
                            // than one row.
                            for (i = 0; i < this.ClientRectangle.Right; )
                            {
                                Point cellPoint = GetCellAt(i, y, true, false);
                                if (cellPoint.X < 0 || cellPoint.Y < 0)
                                    break;
                                CellRange cr = GetMergedRange(cellPoint.Y, cellPoint.X, false);
                                if (cr.r1 != cr.r2)
                                    base.Invalidate(cr);
                                Rectangle rect = GetCellRect(cellPoint.Y, cellPoint.X, false);
                                if (i > rect.Right)
                                    break;
                                i = rect.Right;
                                i++;
                            }
                        }
                    }
                }
            }
            // The position is stored after every scroll so the next call can compute the delta.
            _lastScrollPosition = ScrollPosition;
            // do the base class thing...
            base.OnScroll(sb);
        }
        #endregion

        #region ** internal merging support methods
        AllowMergingEnum GetAllowMerging(int row, int col)
        {
            // Fixed cells use AllowMergingFixed unless it is Default; all other cells use
            // AllowMerging.
            return IsCellFixed(row, col)
                && _allowMergingFixed != AllowMergingEnum.Default 
                ? _allowMergingFixed : _allowMerging;
        }
        bool ContainsMergedCells(CellRange rg)
        {
            // Only the two corner cells are checked. A range whose corners are scrollable but
            // which crosses fixed cells can be reported as having no merges.
            return GetAllowMerging(rg.r1, rg.c1) != AllowMergingEnum.None ||
                   GetAllowMerging(rg.r2, rg.c2) != AllowMergingEnum.None;
        }
        bool MergeCol(int row, int col)
        {
            AllowMergingEnum am = GetAllowMerging(row, col);
            // Nodes and Spill never merge vertically; Custom can merge in both directions.
            if (am == AllowMergingEnum.Nodes || am == AllowMergingEnum.Spill) return false;
            if (am == AllowMergingEnum.Custom) return true;
            if (this.Cols[col].AllowMerging == false)
                return false;
            // Under RestrictCols a column can merge vertically only if the column to its left can.
            if (col > this.Cols.Fixed && RestrictCols(row, col) && !MergeCol(row, col - 1))
                return false;
            return true;
        }
        bool MergeRow(int row, int col)
        {
            AllowMergingEnum am = GetAllowMerging(row, col);
            switch (am)
            {
                case AllowMergingEnum.Spill:
                case AllowMergingEnum.Custom:
                    return true;
                case AllowMergingEnum.Nodes:
                    // In Nodes mode node rows always merge across, and other rows merge only if
                    // they allow it.
                    return Rows[row].IsNode || Rows[row].AllowMerging;
                default:
                    return Rows[row].AllowMerging;
            }
        }
         bool MergeCell(int row, int col)
        {
            AllowMergingEnum am = GetAllowMerging(row, col);
            switch (am)
            {
                case AllowMergingEnum.None:
                    return false;
                case AllowMergingEnum.Spill:
                    return true;
                case AllowMergingEnum.Nodes:
                    return Rows[row].IsNode;
                case AllowMergingEnum.Custom:
                    return true;
                default:
                    return Rows[row].AllowMerging || Cols[col].AllowMerging;
            }
        }
        bool MergeCell(int row, int col, object data)
        {
            object godata = GetData(row, col);
            // A custom comparer replaces all checks below, including the empty-cell check, so
            // equal empty values merge.
            if (this.GridModel._customComparer != null)
            {
                return (this.GridModel._customComparer.Compare(godata, data) == 0);
            }
            else
            if (IsEmpty(godata, row, col) || GetType(data) != GetType(godata))
                return false;
            if ((!(data is IComparable)) || godata == null)
                return object.Equals(data, godata);
            return ((IComparable)data).CompareTo(godata) == 0;
        }
        Type GetType(object o)
        {
            if (o == null) return null;
            return o.GetType();
        }
        bool RestrictRows(int row, int col)
        {
            AllowMergingEnum am = GetAllowMerging(row, col);
            return am == AllowMergingEnum.RestrictRows || am == AllowMergingEnum.RestrictAll;
        }
        bool RestrictCols(int row, int col)
        {
            AllowMergingEnum am = GetAllowMerging(row, col);
            return am == AllowMergingEnum.RestrictCols || am == AllowMergingEnum.RestrictAll;
        }

        //This function succeed to handle with all kind of scenarios.
        private void ScanRange(int row, int col, out bool highlight, out bool cursor)
        {
            highlight = false;
            cursor = false;
            CellRange cr = GetMergedRange(row, col, false);
            for (row = cr.r1; row <= cr.r2; row++)
            {
                for (col = cr.c1; col <= cr.c2; col++)
                {
                    if (this.GridModel.IsCellSelected(row, col)) highlight = true;
                    if (this.GridModel.IsCellCursor(row, col)) cursor = true;
                    // Scanning stops early once both flags are set.
                    if (highlight && cursor) break;
                }
                if (highlight && cursor) break;
            }
        }
        bool IsEmpty(object o)
        {
            // Null, DBNull and the zero-length string all count as empty.
            if (o == null || o == DBNull.Value)
                return true;
            if (o is string && ((string)o).Length == 0)
                return true;
            return false;
        }
        bool IsEmpty(int row, int col)
        {
            object o = GetData(row, col);
            return IsEmpty(o, row, col);
        }
        /// <summary>
        /// A cell that looks empty still counts as content when it shows an image or a checkbox, so
        /// it neither merges as empty nor takes spilled text.
        /// </summary>
        bool IsEmpty(object o, int row, int col)
        {
            if (!IsEmpty(o)) return false;
            if (GetCellImage(row, col) != null) return false;
            if (IsCellCheckBox(row, col)) return false;
            return true;
        }
        #endregion
    }
}
