/*
 * Adds a color-scheme submenu to the designer context menu of a C1FlexGrid. The constructor wires
 * four menu actions to one shared handler and places them in a drop-down group. When an action is
 * chosen, the handler maps it to a scheme, and GetPalette builds a map from property names to
 * values for that scheme. Each entry is then written to the primary selected model item: non-null
 * values are set and null values are cleared. The two GetBrush overloads make the solid and
 * vertical gradient brushes that the palettes use.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;
using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;
using Microsoft.VisualStudio.DesignTools.Extensibility.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace C1.WPF.FlexGrid.Design
{
    /// <summary>
    /// The handler reads its target from e.Selection.PrimarySelection, so only that one item is
    /// restyled, even when several items are selected.
    /// </summary>
    internal class ColorSchemeMenuProvider : PrimarySelectionContextMenuProvider
    {
        /// <summary>
        /// Default is the value the handler starts from, so any sender it does not match leaves the
        /// scheme at Default.
        /// </summary>
        private enum ColorScheme
        {
            Default,
            Blue,
            Silver,
            Black
        }

        /// <summary>
        /// The handler tells the actions apart by comparing sender with these field references, so
        /// each action is created once per provider and must not be replaced.
        /// </summary>
        private MenuAction _mnuDefault = new MenuAction(StringResources.DEFAULT);
        private MenuAction _mnuBlue = new MenuAction(StringResources.BLUE);
        private MenuAction _mnuSilver = new MenuAction(StringResources.SILVER);
        private MenuAction _mnuBlack = new MenuAction(StringResources.BLACK);

        public ColorSchemeMenuProvider()
        {
            // Adding a scheme needs a field, a subscription here, an entry in the group, a branch
            // in the handler and a case in GetPalette.
            _mnuDefault.Execute += _mnuColorScheme_Execute;
            _mnuBlue.Execute += _mnuColorScheme_Execute;
            _mnuSilver.Execute += _mnuColorScheme_Execute;
            _mnuBlack.Execute += _mnuColorScheme_Execute;

            // The group id and HasDropDown make the four actions appear as a submenu under the
            // COLORSCHEME caption rather than as flat entries.
            var menuItem = new MenuGroup("ColorScheme", StringResources.COLORSCHEME);
            menuItem.HasDropDown = true;
            menuItem.Items.Add(_mnuDefault);
            menuItem.Items.Add(_mnuBlue);
            menuItem.Items.Add(_mnuSilver);
            menuItem.Items.Add(_mnuBlack);
            base.Items.Add(menuItem);
        }

        private void _mnuColorScheme_Execute(object sender, MenuActionEventArgs e)
        {
            // _mnuDefault has no branch of its own; it reaches Default by matching none of the
            // three checks below.
            ColorScheme scheme = ColorScheme.Default;
            if (sender == _mnuBlue)
            {
                scheme = ColorScheme.Blue;
            }
            else if (sender == _mnuSilver)
            {
                scheme = ColorScheme.Silver;
            }
            else if (sender == _mnuBlack)
            {
                scheme = ColorScheme.Black;
            }
            var palette = GetPalette(scheme);
            var modelItem = e.Selection.PrimarySelection;
            foreach (var pp in palette)
            {
                var prop = modelItem.Properties[pp.Key];
                // A null value means restore: ClearValue removes the locally set value, which is
                // how Default undoes an earlier scheme. For example, choosing Blue sets
                // RowBackground to the transparent brush, and choosing Default afterwards clears
                // it again.
                if (pp.Value != null)
                {
                    prop.SetValue(pp.Value);
                }
                else
                {
                    prop.ClearValue();
                }
            }
        }

        /// <summary>
        /// Every case fills the same 13 keys, which lets one scheme fully replace another, so a key
        /// added to one case must be added to all four. An enum value outside the four cases
        /// returns an empty map, and the handler then changes nothing.
        /// </summary>
        private static Dictionary<string, object> GetPalette(ColorScheme scheme)
        {
            // One transparent brush instance is shared by the four cell-area backgrounds within a
            // palette; each call creates a new one.
            Brush noBrush = new SolidColorBrush(Colors.Transparent);
            var dic = new Dictionary<string, object>();
            switch (scheme)
            {
                case ColorScheme.Default:
                    // Null also clears ShowMarquee, which every other scheme sets to true.
                    dic[nameof(C1FlexGrid.ShowMarquee)] = null;
                    dic[nameof(C1FlexGrid.RowBackground)] = null;
                    dic[nameof(C1FlexGrid.AlternatingRowBackground)] = null;
                    dic[nameof(C1FlexGrid.CursorBackground)] = null;
                    dic[nameof(C1FlexGrid.EditorBackground)] = null;
                    dic[nameof(C1FlexGrid.TopLeftCellBackground)] = null;
                    dic[nameof(C1FlexGrid.RowHeaderBackground)] = null;
                    dic[nameof(C1FlexGrid.RowHeaderSelectedBackground)] = null;
                    dic[nameof(C1FlexGrid.ColumnHeaderBackground)] = null;
                    dic[nameof(C1FlexGrid.ColumnHeaderSelectedBackground)] = null;
                    dic[nameof(C1FlexGrid.GridLinesBrush)] = null;
                    dic[nameof(C1FlexGrid.HeaderGridLinesBrush)] = null;
                    dic[nameof(C1FlexGrid.SelectionBackground)] = null;
                    break;

                case ColorScheme.Blue:
                    dic[nameof(C1FlexGrid.ShowMarquee)] = true;
                    dic[nameof(C1FlexGrid.RowBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.AlternatingRowBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.CursorBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.EditorBackground)] = noBrush;
                    // Solid colors are given as alpha, red, green and blue bytes; alpha 255 is
                    // fully opaque.
                    dic[nameof(C1FlexGrid.TopLeftCellBackground)] = GetBrush(255, 169, 196, 233);
                    dic[nameof(C1FlexGrid.RowHeaderBackground)] = GetBrush(255, 228, 236, 247);
                    dic[nameof(C1FlexGrid.RowHeaderSelectedBackground)] = GetBrush(255, 255, 213, 141);
                    // The eight-byte overload makes a top-to-bottom gradient: the first four bytes
                    // give the top color and the last four the bottom color.
                    dic[nameof(C1FlexGrid.ColumnHeaderBackground)] = GetBrush(255, 246, 250, 251, 255, 213, 221, 234);
                    dic[nameof(C1FlexGrid.ColumnHeaderSelectedBackground)] = GetBrush(255, 248, 215, 155, 255, 241, 194, 99);
                    dic[nameof(C1FlexGrid.GridLinesBrush)] = GetBrush(255, 208, 215, 229);
                    dic[nameof(C1FlexGrid.HeaderGridLinesBrush)] = GetBrush(255, 158, 182, 206);
                    dic[nameof(C1FlexGrid.SelectionBackground)] = GetBrush(255, 234, 236, 245);
                    break;

                case ColorScheme.Silver:
                    dic[nameof(C1FlexGrid.ShowMarquee)] = true;
                    dic[nameof(C1FlexGrid.RowBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.AlternatingRowBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.CursorBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.EditorBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.TopLeftCellBackground)] = GetBrush(255, 198, 198, 198);
                    dic[nameof(C1FlexGrid.RowHeaderBackground)] = GetBrush(255, 231, 231, 231);
                    dic[nameof(C1FlexGrid.RowHeaderSelectedBackground)] = GetBrush(255, 245, 199, 149);
                    dic[nameof(C1FlexGrid.ColumnHeaderBackground)] = GetBrush(255, 241, 243, 243, 255, 200, 201, 202);
                    dic[nameof(C1FlexGrid.ColumnHeaderSelectedBackground)] = GetBrush(255, 255, 201, 150, 255, 255, 155, 104);
                    dic[nameof(C1FlexGrid.GridLinesBrush)] = GetBrush(255, 208, 215, 229);
                    dic[nameof(C1FlexGrid.HeaderGridLinesBrush)] = GetBrush(255, 144, 145, 146);
                    dic[nameof(C1FlexGrid.SelectionBackground)] = GetBrush(255, 234, 236, 245);
                    break;

                case ColorScheme.Black:
                    dic[nameof(C1FlexGrid.ShowMarquee)] = true;
                    dic[nameof(C1FlexGrid.RowBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.AlternatingRowBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.CursorBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.EditorBackground)] = noBrush;
                    dic[nameof(C1FlexGrid.TopLeftCellBackground)] = GetBrush(255, 201, 201, 201);
                    dic[nameof(C1FlexGrid.RowHeaderBackground)] = GetBrush(255, 237, 237, 237);
                    dic[nameof(C1FlexGrid.RowHeaderSelectedBackground)] = GetBrush(255, 255, 213, 141);
                    dic[nameof(C1FlexGrid.ColumnHeaderBackground)] =  GetBrush(255, 246, 246, 246, 255, 222, 222, 222);
                    dic[nameof(C1FlexGrid.ColumnHeaderSelectedBackground)] = GetBrush(255, 248, 215, 155, 255, 241, 193, 95);
                    dic[nameof(C1FlexGrid.GridLinesBrush)] = GetBrush(255, 208, 215, 229);
                    dic[nameof(C1FlexGrid.HeaderGridLinesBrush)] = GetBrush(255, 182, 182, 182);
                    dic[nameof(C1FlexGrid.SelectionBackground)] = GetBrush(255, 234, 236, 245);
                    break;
            }
            return dic;
        }

        private static Brush GetBrush(byte a, byte r, byte g, byte b)
        {
            // For example, GetBrush(255, 208, 215, 229) gives an opaque color with red 208, green
            // 215 and blue 229.
            return new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }

        private static Brush GetBrush(byte a1, byte r1, byte g1, byte b1, byte a2, byte r2, byte g2, byte b2)
        { 
            var br = new LinearGradientBrush();
            var gsc = br.GradientStops;
            gsc.Add(new GradientStop() { Color = Color.FromArgb(a1, r1, g1, b1), Offset = 0.0 });
            gsc.Add(new GradientStop() { Color = Color.FromArgb(a2, r2, g2, b2), Offset = 1.0 });
            // StartPoint keeps its default of (0,0), so ending at (0,1) runs the gradient straight
            // down; WPF's default EndPoint of (1,1) would make it diagonal. The offsets 0.0 and
            // 1.0 put the first color at the top edge and the second at the bottom.
            br.EndPoint = new Point(0.0, 1.0);
            return br;
        }
    }
}
