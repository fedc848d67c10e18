/*
 * Gathers the fixed layout sizes, spacings, limits, HTML templates, timing values and border
 * colours shared by the input controls. Sizes are get-only properties that build a fresh Size on
 * every read. The two Thickness paddings and the three colours are mutable static fields, set once
 * when the class is first touched, so a reassignment is seen by every later reader.
 */
using System;

namespace C1.Win.Input.Utils
{
    internal static class Consts
    {
        // Button
        public const Int32 Button_DeltaIsDefaultBorder = 1;
        public static System.Drawing.Size Button_DefaultSize { get { return new System.Drawing.Size(75, 23); } }

        // CheckBox
        public static System.Drawing.Size CheckBox_DefaultSize { get { return new System.Drawing.Size(104, 24); } }
        public static System.Drawing.Size CheckBox_GlyphSize { get { return new System.Drawing.Size(13, 13); } }

        // SplitButton
        public static System.Drawing.Size SplitButton_DefaultSize { get { return new System.Drawing.Size(115, 23); } }

        // Item
        public static System.Drawing.Size SplitButtonItem_IconSize { get { return new System.Drawing.Size(16, 16); } }
        public const Int32 SplitButtonItem_IconPanelWidth = 22;

        // Label
        public static System.Drawing.Size Label_DefaultSize { get { return new System.Drawing.Size(100, 23); } }

        // Dropdown
        public const Int32 SplitDropdDown_MinHeight = 72;

        // Text box
        public const Int32 TextBox_MaxLength = 32767;
        public const String TextBox_MeasuringString = "00000000";

        // Combo box
        public const Int32 ComboBox_Scroll_Count = 22;
        /// <summary>
        /// Uses a named {Text} placeholder rather than {0}; Util.GetHtmlPatternString rewrites such
        /// a name into an index when an item property or column carries it.
        /// </summary>
        public const String ComboBox_HtmlPattern = "<div>{Text}</div>";
        /// <summary>
        /// In this and the LTR image pattern, both {0} slots receive the same format argument, so
        /// one value feeds the image source and the text cell alike.
        /// </summary>
        public const string ComboBox_HTML_IMAGE_PATTERN_RTL = "<table><tr><td DIR='RTL'>{0}</td><td><img src='{0}' width=16 height=16 /></img></td></tr></table>";
        public const string ComboBox_HTML_IMAGE_PATTERN_LTR = "<table><tr><td><img src='{0}' width=16 height=16></img></td><td><div style='white-space:nowrap'>{0}</div></td></tr></table>";
        public const string ComboBox_HTML_TEXT_PATTERN_LTR = "<div style='white-space:nowrap'>{0}</div>";
        public const string ComboBox_HTML_TEXT_PATTERN_RTL = "<div style='white-space:nowrap;' DIR='RTL'>{0}</div>";

        // Range slider
        public const Int32 RangeSlider_ThumbWidth = 6;

        // C1PathIcon.ArrowDown
        public static System.Drawing.Size ArrowDown_GlyphSize { get { return new System.Drawing.Size(8, 5); } }

        // C1PathIcon.ArrowRight
        public static System.Drawing.Size ArrowRight_GlyphSize { get { return new System.Drawing.Size(7, 9); } }

        // Spacing
        public const Int32 ContentSpacing = 2;
        public const Int32 GlyphSpacing = 2;

        // Combobox item
        public static Framework.Thickness ComboBox_Item_Padding = new Framework.Thickness(3);

        // MenuItem
        public const long Item_MouseEnterPause = TimeSpan.TicksPerMillisecond * 150;
        /// <summary>
        /// Expressed in ticks: 150 × 10,000 ticks per millisecond = 1,500,000, the same as the
        /// pause above.
        /// </summary>
        public const long DropDown_CloseUpInterval = TimeSpan.TicksPerMillisecond * 150;

        // NumericEdit.Item
        public static Framework.Thickness NumericEdit_Item_Padding = new Framework.Thickness(5, 0);
        public const Int32 MenuTimer_Interval = 100;

        /// <summary>
        /// Computed once from SystemColors.WindowFrame at type initialization, so a system colour
        /// change made later is not reflected; ControlPaint.Light and Dark take the factor as their
        /// percentage argument.
        /// </summary>
        public static System.Drawing.Color DefaultTextBoxBorderColor = System.Windows.Forms.ControlPaint.Light(System.Drawing.SystemColors.WindowFrame, 0.3f);
        public static System.Drawing.Color HotTextBoxBorderColor = System.Windows.Forms.ControlPaint.Dark(System.Drawing.SystemColors.WindowFrame, 0.7f);
        public static System.Drawing.Color DisabledTextBoxBorderColor = System.Windows.Forms.ControlPaint.Light(System.Drawing.SystemColors.WindowFrame, 1.35f);
    }
}
