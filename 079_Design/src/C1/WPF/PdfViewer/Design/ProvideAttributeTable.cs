[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.PdfViewer.Design.ProvideAttributeTable))]

namespace C1.WPF.PdfViewer.Design
{
    /// <summary>
    /// Registers design-assembly with VisualStudio devenv.
    /// </summary>
    /// <remarks>
    /// This class will be instantiated automatically at first use.
    /// </remarks>
	public class ProvideAttributeTable : ProvideAttributeTableBase
	{
		/// <summary>
		/// Registers design-assembly with VisualStudio devenv.
		/// </summary>
		protected override void AttributeTableHook()
		{
            // Registers the main control first, then its toolbar as an added part; both go through
            // the base class defined outside this file.
            Main("C1PdfViewer");
            Part("C1PdfViewerToolbar");
        }
	}
}
