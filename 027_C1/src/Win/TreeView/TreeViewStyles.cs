/*
 * Holds the control-wide visual settings of the tree on top of the column styles: border, lines,
 * drop line, checkboxes and expand buttons. Each setting keeps a current value and a default. Each
 * is paired with ShouldSerialize and Reset methods, named after the component model's pattern,
 * that compare against or restore that default. SetDefaultStyles replaces the defaults from
 * another TreeViewStyles and can move settings still at the old default onto the new one.
 * ResetStyles and ShouldSerialize apply the reset and the comparison to every setting, together
 * with the base class's own styles.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using C1.Win.TreeView.Localization;

namespace C1.Win.TreeView
{
    /// <summary>
    /// Represents the style of the <see cref="C1TreeView"/>.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TreeViewStyles : TreeColumnStyles
    {
        /// <summary>
        /// Current values, written through SetField by the public setters.
        /// </summary>
        private C1TreeViewBorderStyle _borderStyle;
        private int _border;
        private Color _borderColor;
        private bool _showLines;
        private int _linesWidth;
        private Color _linesColor;
        private Color _dropLineColor;
        private CheckBoxStyle _checkBoxStyle;
        private ExpandButtonStyle _expandButtonStyle;
        private DashStyle _linesStyle;
        private Color _checkBoxColor;

        /// <summary>
        /// Defaults used by the ShouldSerialize and Reset methods. Until SetDefaultStyles runs,
        /// they hold the type defaults: Color.Empty, 0, false and each enum's zero value.
        /// </summary>
        private C1TreeViewBorderStyle _defaultBorderStyle;
        private int _defaultBorder;
        private Color _defaultBorderColor;
        private bool _defaultShowLines;
        private int _defaultLinesWidth;
        private Color _defaultLinesColor;
        private Color _defaultDropLineColor;
        private CheckBoxStyle _defaultCheckBoxStyle;
        private ExpandButtonStyle _defaultExpandButtonStyle;
        private DashStyle _defaultLinesStyle;
        private Color _defaultCheckBoxColor;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewStyles"/> class.
        /// </summary>
        public TreeViewStyles()
            : base()
        {
        }

        /// <summary>
        /// Gets or sets the color of checkbox.
        /// </summary>
        [C1Description("TreeViewStyles.CheckBoxColor", "The checkbox color.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color CheckBoxColor
        {
            // Reads return the stored value directly, with no fallback to the default.
            get { return _checkBoxColor; }
            set { SetField(ref _checkBoxColor, value, "CheckBoxColor"); }
        }

        protected internal bool ShouldSerializeCheckBoxColor()
        {
            // True when the color differs from the default captured by SetDefaultStyles.
            // Color.Equals also compares how a color was created, so a named color and the same
            // ARGB value count as different.
            return !CheckBoxColor.Equals(_defaultCheckBoxColor);
        }

        /// <summary>
        /// Goes through the property setter, so afterwards ShouldSerializeCheckBoxColor returns
        /// false.
        /// </summary>
        protected internal void ResetCheckBoxColor()
        {
            CheckBoxColor = _defaultCheckBoxColor;
        }


        /// <summary>
        /// Gets or sets style of checkboxes.
        /// </summary>
        [C1Description("TreeViewStyles.CheckBoxStyle", "Gets or sets style of checkboxes.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public CheckBoxStyle CheckBoxStyle
        {
            get { return _checkBoxStyle; }
            set { SetField(ref _checkBoxStyle, value, "CheckBoxStyle"); }
        }

        internal bool ShouldSerializeCheckBoxStyle()
        {
            // Boxed Equals on an enum compares the underlying value.
            return !CheckBoxStyle.Equals(_defaultCheckBoxStyle);
        }

        internal void ResetCheckBoxStyle()
        {
            CheckBoxStyle = _defaultCheckBoxStyle;
        }

        /// <summary>
        /// Gets or sets style of expand buttons.
        /// </summary>
        [C1Description("TreeViewStyles.ExpandButtonStyle", "Gets or sets style of expand buttons.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ExpandButtonStyle ExpandButtonStyle
        {
            get { return _expandButtonStyle; }
            set { SetField(ref _expandButtonStyle, value, "ExpandButtonStyle"); }
        }

        internal bool ShouldSerializeExpandButtonStyle()
        {
            return !ExpandButtonStyle.Equals(_defaultExpandButtonStyle);
        }

        /// <summary>
        /// Restores the captured default, which is the enum's zero value if SetDefaultStyles has
        /// not run.
        /// </summary>
        internal void ResetExpandButtonStyle()
        {
            ExpandButtonStyle = _defaultExpandButtonStyle;
        }

        /// <summary>
        /// Gets or sets style of border.
        /// </summary>
        [C1Description("TreeViewStyles.BorderStyle", "Gets or sets style of border.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public C1TreeViewBorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set { SetField(ref _borderStyle, value, "BorderStyle"); }
        }

        internal bool ShouldSerializeBorderStyle()
        {
            return !BorderStyle.Equals(_defaultBorderStyle);
        }

        internal void ResetBorderStyle()
        {
            BorderStyle = _defaultBorderStyle;
        }

        /// <summary>
        /// Gets or sets thickness of border.
        /// </summary>
        [C1Description("TreeViewStyles.Border", "Gets or sets thickness of border.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Border
        {
            get { return _border; }
            set { SetField(ref _border, value, "Border"); }
        }

        internal bool ShouldSerializeBorder()
        {
            return !Border.Equals(_defaultBorder);
        }

        internal void ResetBorder()
        {
            Border = _defaultBorder;
        }

        /// <summary>
        /// Gets or sets color of border.
        /// </summary>
        [C1Description("TreeViewStyles.BorderColor", "Gets or sets color of border.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { SetField(ref _borderColor, value, "BorderColor"); }
        }

        internal bool ShouldSerializeBorderColor()
        {
            // As with CheckBoxColor, an equal color created another way counts as changed.
            return !BorderColor.Equals(_defaultBorderColor);
        }

        internal void ResetBorderColor()
        {
            BorderColor = _defaultBorderColor;
        }

        /// <summary>
        /// Gets or sets the width of lines.
        /// </summary>
        [C1Description("TreeViewStyles.LinesWidth", "Gets or sets the width of lines.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int LinesWidth
        {
            get { return _linesWidth; }
            set { SetField(ref _linesWidth, value, "LinesWidth"); }
        }

        internal bool ShouldSerializeLinesWidth()
        {
            // Example: if the captured default is 1, setting LinesWidth back to 1 makes this
            // false, so the value is not persisted.
            return !LinesWidth.Equals(_defaultLinesWidth);
        }

        internal void ResetLinesWidth()
        {
            LinesWidth = _defaultLinesWidth;
        }

        /// <summary>
        /// Gets or sets the style of dashed lines.
        /// </summary>
        [C1Description("TreeViewStyles.LinesStyle", "Gets or sets the style of dashed lines.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public DashStyle LinesStyle
        {
            get { return _linesStyle; }
            set { SetField(ref _linesStyle, value, "LinesStyle"); }
        }

        internal bool ShouldSerializeLinesStyle()
        {
            // Before defaults are captured, the default is DashStyle.Solid, the enum's zero value.
            return !LinesStyle.Equals(_defaultLinesStyle);
        }

        internal void ResetLinesStyle()
        {
            LinesStyle = _defaultLinesStyle;
        }

        /// <summary>
        /// Gets or sets a value indicating displays lines or not.
        /// </summary>
        [C1Description("TreeViewStyles.ShowLines", "Gets or sets a value indicating displays lines or not.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowLines
        {
            get { return _showLines; }
            set { SetField(ref _showLines, value, "ShowLines"); }
        }

        internal bool ShouldSerializeShowLines()
        {
            // Before defaults are captured, the default is false, so a ShowLines of true is
            // persisted.
            return !ShowLines.Equals(_defaultShowLines);
        }

        internal void ResetShowLines()
        {
            ShowLines = _defaultShowLines;
        }

        /// <summary>
        /// Gets or sets the color of lines.
        /// </summary>
        [C1Description("TreeViewStyles.LinesColor", "Gets or sets the color of lines.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color LinesColor
        {
            get { return _linesColor; }
            set { SetField(ref _linesColor, value, "LinesColor"); }
        }

        internal bool ShouldSerializeLinesColor()
        {
            return !LinesColor.Equals(_defaultLinesColor);
        }

        internal void ResetLinesColor()
        {
            LinesColor = _defaultLinesColor;
        }

        /// <summary>
        /// Gets or sets the color of drop line.
        /// </summary>
        [C1Description("TreeViewStyles.DragLinesColor", "Gets or sets the color of drop line.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color DropLineColor
        {
            get { return _dropLineColor; }
            set { SetField(ref _dropLineColor, value, "DropLineColor"); }
        }

        internal bool ShouldSerializeDropLineColor()
        {
            return !DropLineColor.Equals(_defaultDropLineColor);
        }

        internal void ResetDropLineColor()
        {
            DropLineColor = _defaultDropLineColor;
        }

        /// <summary>
        /// defaultStyles must be a TreeViewStyles, or the cast below throws. The BeginUpdate here
        /// pairs with the EndUpdate inside the reset branch, so both run only when reset is true.
        /// </summary>
        internal override void SetDefaultStyles(TreeNodeCellStyles defaultStyles, bool reset = false)
        {
            if (reset)
                BeginUpdate();
            // The base class takes its own defaults first, with the same reset flag.
            base.SetDefaultStyles(defaultStyles, reset);
            TreeViewStyles treeViewStyles = (TreeViewStyles)defaultStyles;
            // The code records which settings still equal their old defaults before it overwrites
            // the defaults; computed afterwards, the flags would be compared against the new
            // defaults instead.
            bool resetBorder = !ShouldSerializeBorder();
            bool resetBorderStyle = !ShouldSerializeBorderStyle();
            bool resetBorderColor = !ShouldSerializeBorderColor();
            bool resetLinesColor = !ShouldSerializeLinesColor();
            bool resetLinesWidth = !ShouldSerializeLinesWidth();
            bool resetShowLines = !ShouldSerializeShowLines();
            bool resetExpandButtonStyle = !ShouldSerializeExpandButtonStyle();
            bool resetCheckBoxStyle = !ShouldSerializeCheckBoxStyle();
            bool resetCheckBoxColor = !ShouldSerializeCheckBoxColor();
            bool resetLinesStyle = !ShouldSerializeLinesStyle();
            bool resetDropLineColor = !ShouldSerializeDropLineColor();
            // The new defaults are copied from the given styles; current values stay as they are
            // unless reset is requested.
            _defaultBorder = treeViewStyles.Border;
            _defaultBorderStyle = treeViewStyles.BorderStyle;
            _defaultBorderColor = treeViewStyles.BorderColor;
            _defaultLinesColor = treeViewStyles.LinesColor;
            _defaultLinesWidth = treeViewStyles.LinesWidth;
            _defaultShowLines = treeViewStyles.ShowLines;
            _defaultExpandButtonStyle = treeViewStyles.ExpandButtonStyle;
            _defaultCheckBoxStyle = treeViewStyles.CheckBoxStyle;
            _defaultCheckBoxColor = treeViewStyles.CheckBoxColor;
            _defaultLinesStyle = treeViewStyles.LinesStyle;
            _defaultDropLineColor = treeViewStyles.DropLineColor;
            // Only settings that were at the old default follow the new one. Example: with an old
            // Border default of 1 and a new default of 2, a Border of 1 becomes 2, while a Border
            // of 3 stays 3.
            if (reset)
            {
                // Each Reset call goes through its property setter, so these writes happen while
                // updates are suspended.
                if (resetBorder) ResetBorder();
                if (resetBorderStyle) ResetBorderStyle();
                if (resetBorderColor) ResetBorderColor();
                if (resetLinesColor) ResetLinesColor();
                if (resetLinesWidth) ResetLinesWidth();
                if (resetShowLines) ResetShowLines();
                if (resetExpandButtonStyle) ResetExpandButtonStyle();
                if (resetCheckBoxStyle) ResetCheckBoxStyle();
                if (resetLinesStyle) ResetLinesStyle();
                if (resetCheckBoxColor) ResetCheckBoxColor();
                if (resetDropLineColor) ResetDropLineColor();
                EndUpdate();
            }
        }

        /// <summary>
        /// Resets visual styles.
        /// </summary>
        protected internal override void ResetStyles()
        {
            // Every reset runs inside one BeginUpdate/EndUpdate pair, after the base class resets
            // its own styles.
            BeginUpdate();
            base.ResetStyles();
            ResetBorder();
            ResetBorderStyle();
            ResetBorderColor();
            ResetLinesColor();
            ResetLinesWidth();
            ResetShowLines();
            ResetExpandButtonStyle();
            ResetCheckBoxStyle();
            ResetCheckBoxColor();
            ResetLinesStyle();
            ResetDropLineColor();
            EndUpdate();
        }

        /// <summary>
        /// Checks the styles was changed.
        /// </summary>
        protected internal override bool ShouldSerialize()
        {
            // True if the base styles or any of the eleven settings here differ from their
            // defaults.
            return base.ShouldSerialize() || ShouldSerializeBorder() || ShouldSerializeBorderColor() ||
                   ShouldSerializeBorderStyle() || ShouldSerializeLinesColor() || ShouldSerializeLinesWidth() ||
                   ShouldSerializeShowLines() || ShouldSerializeCheckBoxStyle() || ShouldSerializeExpandButtonStyle() ||
                   ShouldSerializeLinesStyle() || ShouldSerializeCheckBoxColor() || ShouldSerializeDropLineColor();
        }

        /// <summary>
        /// Provides a string representation of this object.
        /// </summary>
        public override string ToString()
        {
            // Fixed text, used where this expandable object is shown collapsed as a single value.
            return "Styles of C1TreeView";
        }
    }
}
