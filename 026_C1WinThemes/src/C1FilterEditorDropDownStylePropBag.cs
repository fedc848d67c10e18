/*
 * Defines a theme property bag for a filter-editor drop-down, extending the data-filter sub-item
 * bag with a font and drop-down back and border colors.
 */
namespace C1.Win.Themes
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class C1FilterEditorDropDownStylePropBag : C1DataFilterSubItemStylePropBag
    {
        protected override void InitChildren()
        {
            // Inherited children are registered before these three are appended.
            base.InitChildren();

            this.Children.AddInt(new FontProp() { Name = "Font" });
            this.Children.AddInt(new ColorProp() { Name = "DropDownBackColor" });
            this.Children.AddInt(new ColorProp() { Name = "DropDownBorderColor" });      
        }

        public override ThemeItemAttrs Attrs
        {
            // Reports only the InitChildren flag.
            get { return ThemeItemAttrs.InitChildren; }
        }
    }
}
