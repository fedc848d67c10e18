using System.Runtime.CompilerServices;

namespace C1.WPF.DataGrid.Summaries.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
           // Registers designer metadata for this one presenter type only.
           Part("DataGridGroupWithSummaryRowPresenter");
        }
    }
}

internal enum HostType
{
    Expression = 0,
    VisualStudio = 1,
}
