[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.VisualStudio.Design.ProvideAttributeTable))]

namespace C1.WPF.VisualStudio.Design
{
  /// <summary>
  /// Required by design-time infrastructure to discover meta data for Office2007 blue, black and silver theme.
	/// </summary>
	public class ProvideAttributeTable : Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.IProvideAttributeTable
	{
		/// <summary>
		/// The designer creates this type itself, so it keeps a public parameterless constructor.
		/// </summary>
		public ProvideAttributeTable()
		{
		}

		/// <summary>
		/// Attribute table that hides the Office2007 theme classes from the toolbox.
		/// </summary>
		public Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.AttributeTable AttributeTable
		{
			get
			{
				// A fresh table is built on every read of this property.
				var builder = new Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.AttributeTableBuilder();
        // Types are named by full string so this assembly needs no reference to the runtime theme
        // assembly; a misspelled name leaves that class visible in the toolbox.
        builder.AddCustomAttributes("C1.WPF.Theming.Office2007.C1ThemeOffice2007Base", Microsoft.VisualStudio.DesignTools.Extensibility.ToolboxBrowsableAttribute.No);
        builder.AddCustomAttributes("C1.WPF.Theming.Office2007.C1ThemeOffice2007Black", Microsoft.VisualStudio.DesignTools.Extensibility.ToolboxBrowsableAttribute.No);
        builder.AddCustomAttributes("C1.WPF.Theming.Office2007.C1ThemeOffice2007Blue", Microsoft.VisualStudio.DesignTools.Extensibility.ToolboxBrowsableAttribute.No);
        builder.AddCustomAttributes("C1.WPF.Theming.Office2007.C1ThemeOffice2007Silver", Microsoft.VisualStudio.DesignTools.Extensibility.ToolboxBrowsableAttribute.No);
        return builder.CreateTable();
      }
    }
  }
}
