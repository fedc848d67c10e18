/*
 * Names this class as the design-time metadata provider through the assembly attribute below; its
 * hook passes two type names to Main and one to NoBrowsable, and attaches
 * BrowsableAttribute(false) so property browsers hide Categories and Items.
 */
using Microsoft.Windows.Design.Metadata;
using System.ComponentModel;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.ExpressionEditor.Design.ProvideAttributeTable))]

namespace C1.WPF.ExpressionEditor.Design
{
    public class ProvideAttributeTable : ProvideAttributeTableBase
    {
        protected override void AttributeTableHook()
        {
            Main("C1ExpressionEditor");
            Main("C1ExpressionEditorPanel");
            NoBrowsable("C1ExpressionRichTextBox");

            AddCustomAttributes("C1ExpressionEditorPanel", "Categories", new BrowsableAttribute(false));
            AddCustomAttributes("ExpressionItemCategory", "Items", new BrowsableAttribute(false));
        }
    }
}
