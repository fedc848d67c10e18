/*
 * Registers ProvideAttributeTable as the assembly's design-time metadata provider; its hook passes
 * the viewer's name to Main and the toolbar's name to Part, each with null.
 */
using C1.WPF.ReportViewer.Design;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.ReportViewer.Design.ProvideAttributeTable))]

namespace C1.WPF.ReportViewer.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            Main("C1ReportViewer", null);
            Part("C1ReportViewerToolbar", null);
        }
    }
}
