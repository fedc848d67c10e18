/*
 * Registers ProvideAttributeTable as the assembly's metadata provider through the ProvideMetadata
 * attribute; its AttributeTableHook override passes "C1BarCode" to the base class's Main.
 */
using System.Windows;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.BarCode.Design.ProvideAttributeTable))]

namespace C1.WPF.BarCode.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            Main("C1BarCode");
        }
    }
}
