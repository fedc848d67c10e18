/*
 * Supplies design-time metadata for the grid controls through a single override,
 * AttributeTableHook. It passes C1FlexGrid and C1FlexComboBox to Main and GridPanel to
 * NoBrowsable, and attaches ColorSchemeMenuProvider to C1FlexGrid as a designer feature. It then
 * files properties of C1FlexGrid, RowCol and Column under property-grid categories, and marks a
 * few with BrowsableAttribute.No so that the property browser hides them. Type names are given as
 * strings, while property names use nameof.
 */
using System.ComponentModel;
using Microsoft.VisualStudio.DesignTools.Extensibility.Features;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;

namespace C1.WPF.FlexGrid.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        /// <summary>
        /// Property names come from nameof, so renaming a property on C1FlexGrid, RowCol or Column
        /// breaks the build here rather than silently leaving it uncategorized. The string type
        /// names get no such compile-time check.
        /// </summary>
        protected override void AttributeTableHook()
        {
            Main("C1FlexGrid");
            Main("C1FlexComboBox");
            NoBrowsable("GridPanel");
            // A FeatureAttribute that names the provider type is what makes the designer create
            // ColorSchemeMenuProvider for C1FlexGrid, so that its color-scheme submenu appears on
            // that control.
            AddCustomAttributes("C1FlexGrid", new FeatureAttribute(typeof(ColorSchemeMenuProvider)));

            // These four are the standard predefined categories from System.ComponentModel.
            var clsBehavior = CategoryAttribute.Behavior;
            var clsLayout = CategoryAttribute.Layout;
            var clsData = CategoryAttribute.Data;
            var clsAppearance = CategoryAttribute.Appearance;
            // Brushes is a custom category built from a literal name. This one instance is reused
            // for the brush properties of all three types, so they group together in one section
            // of the property grid.
            var clsBrushes = new CategoryAttribute("Brushes");

            // C1FlexGrid
            var xclsType = "C1FlexGrid";
            // xclsType is reassigned before the RowCol and Column blocks, so a call moved from one
            // block to another would attach its attribute to the wrong type name.
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.AllowDragging), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.AllowResizing), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.AllowSorting), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.ClipboardCopyMode), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.KeyActionEnter), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.KeyActionTab), clsBehavior);

            AddCustomAttributes(xclsType, nameof(C1FlexGrid.AllowMerging), clsBehavior);
            // Brush properties like this one, several of which the color-scheme menu also writes,
            // go under Brushes rather than Appearance.
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.AlternatingRowBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.AreRowGroupHeadersFrozen), clsLayout);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.AutoGenerateColumns), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.Background), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.BottomRightCellBackground), clsBrushes);

            AddCustomAttributes(xclsType, nameof(C1FlexGrid.CellFactory), clsLayout);

            AddCustomAttributes(xclsType, nameof(C1FlexGrid.ColumnHeaderBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.ColumnHeaderSelectedBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.Columns), clsLayout);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.CursorBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.EditorBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.GridLinesBrush), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.GridLinesVisibility), clsAppearance);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.GroupRowBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.HeaderGridLinesBrush), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.HeadersVisibility), clsLayout);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.HorizontalScrollBarVisibility), clsLayout);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.ItemsSource), clsData);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.KeepCurrentVisible), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.Marquee), clsAppearance);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.MaxColumnWidth), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.MaxRowHeight), clsBehavior);

            AddCustomAttributes(xclsType, nameof(C1FlexGrid.MinColumnWidth), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.MinRowHeight), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.RowBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.RowHeaderBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.RowHeaderSelectedBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.Rows), clsLayout);

            // ScrollPosition and Selection get BrowsableAttribute.No instead of a category, which
            // hides them from the property browser altogether.
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.ScrollPosition), BrowsableAttribute.No);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.Selection), BrowsableAttribute.No);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.SelectionBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.SelectionMode), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.GroupRowPosition), clsBehavior);
            // ShowMarquee sits under Behavior while Marquee sits under Appearance. The
            // color-scheme menu sets ShowMarquee to true for each scheme except Default, where it
            // clears it.
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.ShowMarquee), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.ShowSort), clsBehavior);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.TopLeftCellBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.TreeIndent), clsLayout);
            AddCustomAttributes(xclsType, nameof(C1FlexGrid.VerticalScrollBarVisibility), clsLayout);

            // RowCol
            xclsType = "RowCol";
            // Header-prefixed properties follow the category of their plain counterparts:
            // HeaderFontSize joins FontSize under Appearance, HeaderTextWrapping joins
            // TextWrapping under Layout, and HeaderForeground joins Foreground under Brushes.
            AddCustomAttributes(xclsType, nameof(RowCol.AllowDragging), clsBehavior);
            AddCustomAttributes(xclsType, nameof(RowCol.AllowResizing), clsBehavior);
            AddCustomAttributes(xclsType, nameof(RowCol.AllowMerging), clsBehavior);
            AddCustomAttributes(xclsType, nameof(RowCol.Background), clsBrushes);
            AddCustomAttributes(xclsType, nameof(RowCol.FontFamily), clsAppearance);
            AddCustomAttributes(xclsType, nameof(RowCol.FontSize), clsAppearance);
            AddCustomAttributes(xclsType, nameof(RowCol.FontStyle), clsAppearance);
            AddCustomAttributes(xclsType, nameof(RowCol.Foreground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderBackground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderFontFamily), clsAppearance);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderFontSize), clsAppearance);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderFontStyle), clsAppearance);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderForeground), clsBrushes);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderHorizontalAlignment), clsLayout);
            AddCustomAttributes(xclsType, nameof(RowCol.FontWeight), clsAppearance);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderFontWeight), clsAppearance);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderTextTrimming), clsLayout);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderTextWrapping), clsLayout);
            AddCustomAttributes(xclsType, nameof(RowCol.HeaderVerticalAlignment), clsLayout);
            AddCustomAttributes(xclsType, nameof(RowCol.HorizontalAlignment), clsLayout);
            AddCustomAttributes(xclsType, nameof(RowCol.IsReadOnly), clsBehavior);
            // Selected is hidden from the browser in the same way as the grid's Selection.
            AddCustomAttributes(xclsType, nameof(RowCol.Selected), BrowsableAttribute.No);
            AddCustomAttributes(xclsType, nameof(RowCol.TextTrimming), clsLayout);
            AddCustomAttributes(xclsType, nameof(RowCol.TextWrapping), clsLayout);
            AddCustomAttributes(xclsType, nameof(RowCol.VerticalAlignment), clsLayout);
            AddCustomAttributes(xclsType, nameof(RowCol.Visible), clsAppearance);


            // Column
            xclsType = "Column";
            // The templates and Width are filed under Layout, while Binding, ColumnName, Header
            // and ValueConverter go under Data.
            AddCustomAttributes(xclsType, nameof(Column.CellEditingTemplate), clsLayout);
            AddCustomAttributes(xclsType, nameof(Column.AllowSorting), clsBehavior);
            AddCustomAttributes(xclsType, nameof(Column.AutoGenerated), BrowsableAttribute.No);
            AddCustomAttributes(xclsType, nameof(Column.Binding), clsData);
            AddCustomAttributes(xclsType, nameof(Column.CellTemplate), clsLayout);
            AddCustomAttributes(xclsType, nameof(Column.ColumnName), clsData);
            AddCustomAttributes(xclsType, nameof(Column.Header), clsData);
            AddCustomAttributes(xclsType, nameof(Column.PropertyInfo), BrowsableAttribute.No);
            AddCustomAttributes(xclsType, nameof(Column.ValueConverter), clsData);
            AddCustomAttributes(xclsType, nameof(Column.Width), clsLayout);

        }
    }
}
