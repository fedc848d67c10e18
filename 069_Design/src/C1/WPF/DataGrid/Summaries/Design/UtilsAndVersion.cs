/*
 * Registers ProvideAttributeTable through the assembly-level ProvideMetadata attribute so the
 * designer can obtain its metadata; the AttributeTableHook override passes one presenter name,
 * DataGridGroupWithSummaryRowPresenter, to Part.
 */
using System.Runtime.CompilerServices;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.DataGrid.Summaries.Design.ProvideAttributeTable))]

namespace C1.WPF.DataGrid.Summaries.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
           Part("DataGridGroupWithSummaryRowPresenter");
        }
    }
}

internal enum HostType
{
    Expression = 0,
    VisualStudio = 1,
}
