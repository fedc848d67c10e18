/*
 * Supplies design-time metadata for the data-filter controls. The assembly-level ProvideMetadata
 * attribute points the designer at this class. Its hook override passes type and member names,
 * with attribute sets, to helpers on the base class.
 */
using System.ComponentModel;
using System.Windows.Controls;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.DataFilter.Design.ProvideAttributeTable))]

namespace C1.WPF.DataFilter.Design
{
	public class ProvideAttributeTable : ProvideAttributeTableBase
	{
		protected override void AttributeTableHook()
		{
			Main("C1DataFilter", null);
			Main("C1FilterEditor", null);

			// Gives Filters the standard attributes that keep a member off the design surface and
			// out of serialized markup, the property grid and code completion.
			AddCustomAttributes("C1DataFilter", "Filters",
				new DesignTimeVisibleAttribute(false),
				DesignerSerializationVisibilityAttribute.Hidden,
				BrowsableAttribute.No,
				new EditorBrowsableAttribute(EditorBrowsableState.Never));

            // Presenters should not appear in Designer in any way.
            NoBrowsable("BoolFilterPresenter", false);
            NoBrowsable("CheckListFilterPresenter", false);
            NoBrowsable("CustomFilterPresenter", false);
            NoBrowsable("RangeFilterPresenter", false);
            NoBrowsable("DateRangeFilterPresenter", false);
            NoBrowsable("NumericRangeFilterPresenter", false);
        }
    }
}
